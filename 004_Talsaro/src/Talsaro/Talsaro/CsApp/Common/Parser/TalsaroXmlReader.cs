/*
 * Turns a project or tmpds configuration XML document into a ProjectConfig or TmpdsConfig object
 * graph by walking it with one shared XmlNodeReader. Each constructor roots the reader at the
 * project or tmpds element. Read dispatches on that root, and private Read* methods then descend
 * the tree; each one consumes nodes until it reaches its own closing tag. Because the reader only
 * moves forward, the order of elements in the file decides what later lookups can find, such as
 * the signals that groups and alarms refer to. Most Read* methods catch exceptions, log them and
 * return false. ReadPatliteConfig reuses the same machinery for a separate file rooted at system.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Talsaro.App.Common;
using Talsaro.Utility.Log;

namespace Talsaro.App.Parser
{
    public class TalsaroXmlReader
    {
        /// <summary>プロジェクト設定</summary>
        private ProjectConfig projectConfig = null;

        /// <summary>プロジェクト設定アクセサ</summary>
        public ProjectConfig ProjectConfigObj
        {
            // Returns null in three cases: before Read has run, when the document had no project
            // element, and when project parsing threw. After a parse that ends without a closing
            // project tag, it still returns the partly filled object even though Read reported
            // false.
            get { return projectConfig; }
        }

        /// <summary>Tmpdd設定</summary>
        private TmpdsConfig tmpdsConfig = null;

        /// <summary>Tmpdd設定アクセサ</summary>
        public TmpdsConfig TmpdsConfig
        {
            // Null until Read has created a tmpds configuration. When the whole tmpds parse
            // succeeds, Read also clears IsModify on it before returning.
            get { return tmpdsConfig; }
        }

        /// <summary>XMLドキュメント</summary>
        private XmlDocument talsaroDocument = new XmlDocument();

        /// <summary>XMLノードリーダー</summary>
        private XmlNodeReader talsaroXmlNodeReader = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TalsaroXmlReader()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="file">XMLファイルパス</param>
        public TalsaroXmlReader(string file)
        {
            // FileShare.ReadWrite lets the file be opened even while another process still has it
            // open for writing. The stream is disposed as soon as Load returns, because the
            // XmlDocument keeps its own copy of the whole tree and needs the file no longer.
            using (FileStream fs = new FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
            {
                talsaroDocument.Load(fs);
            }
            // SelectSingleNode("project") evaluated on the document node matches only a root
            // element named project. The reader is rooted at that node, so its first Read lands on
            // the project element itself, and Read hands it to ReadProjectConfig.
            talsaroXmlNodeReader = new XmlNodeReader(talsaroDocument.SelectSingleNode("project"));
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="stream">XMLストリーム</param>
        public TalsaroXmlReader(Stream stream)
        {
            // Unlike the file overload, this overload does not dispose the stream. The caller
            // keeps ownership of it and has to close it.
            talsaroDocument.Load(stream);
            // Rooted the same way as the file overload: Read can reach ReadProjectConfig only when
            // the document's root element is named project.
            talsaroXmlNodeReader = new XmlNodeReader(talsaroDocument.SelectSingleNode("project"));
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="file">XMLファイルパス</param>
        /// <param name="isTmpds"></param>
        public TalsaroXmlReader(string file, bool isTmpds)
        {
            // Loads the file the same way as the project overload, but the reader is rooted at a
            // root element named tmpds. Read therefore dispatches to ReadTmpdsConfig, which
            // produces the TmpdsConfig instead of a ProjectConfig.
            using (FileStream fs = new FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
            {
                talsaroDocument.Load(fs);
            }
            talsaroXmlNodeReader = new XmlNodeReader(talsaroDocument.SelectSingleNode("tmpds"));
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="stream">XMLストリーム</param>
        /// <param name="isTmpds"></param>
        public TalsaroXmlReader(Stream stream, bool isTmpds)
        {
            // Stream variant of the tmpds overload. As with the other stream constructor, the
            // caller owns the stream and closes it.
            talsaroDocument.Load(stream);
            talsaroXmlNodeReader = new XmlNodeReader(talsaroDocument.SelectSingleNode("tmpds"));
        }

        /// <summary>
        /// 読み込み
        /// </summary>
        /// <returns>true:成功　false:失敗</returns>
        public bool Read()
        {
            // Stays false unless a recognised root element is parsed. A document whose reader
            // yields neither a project element nor a tmpds element returns false without throwing.
            bool result = false;
            try
            {
                // The reader is rooted at the document's root, so the first element it returns is
                // that root. The chosen helper consumes everything up to the root's end tag, and
                // the loop then ends when the reader runs out of nodes.
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        switch (talsaroXmlNodeReader.Name)
                        {
                            case "project": // プロジェクト設定
                                // A false result is stored and returned, but it does not stop the
                                // loop. When ReadProjectConfig fails through an exception it has
                                // already set projectConfig to null, so ProjectConfigObj reflects
                                // the failure too.
                                result = ReadProjectConfig();
                                break;
                            case "tmpds":// Tmpds設定
                                result = ReadTmpdsConfig();
                                // On failure tmpdsConfig may already be null, so returning here
                                // avoids clearing IsModify on a null object. The finally block
                                // still runs and closes the reader.
                                if (!result)
                                {
                                    return result;
                                }
                                // IsModify is cleared only after a successful tmpds parse. A
                                // failed parse has returned before this line, so a failed
                                // configuration never gets the flag reset.
                                tmpdsConfig.IsModify = false;
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Closes the reader whether parsing succeeded, failed or threw. Nothing in this
                // class rebuilds the reader except ReadPatliteConfig, which creates a new one, so
                // calling Read a second time does not parse the document again.
                talsaroXmlNodeReader.Close();
            }

            return result;
        }

        /// <summary>
        /// 指定ノードに移動
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="xmlDocument"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public static System.Xml.XmlNode MoveToSpecificNode(XmlReader reader, XmlDocument xmlDocument, string nodeName)
        {
            // Returns null when reader is null, or when no matching element is found before the
            // reader runs out. In the second case the reader is left at its end, so a caller
            // cannot continue reading from it afterwards.
            XmlNode specificNode = null;

            if (null != reader)
            {
                // Scans forward over every node and matches on LocalName. A prefixed element such
                // as x:item therefore matches nodeName "item" whatever its namespace.
                while (reader.Read())
                {
                    if ((System.Xml.XmlNodeType.Element == reader.NodeType) && (nodeName == reader.LocalName))
                    {
                        // ReadNode consumes the whole matched subtree from reader and builds a
                        // node owned by xmlDocument but not inserted into it. Afterwards the
                        // reader sits on the node that follows the subtree's end tag.
                        specificNode = xmlDocument.ReadNode(reader);
                        break;
                    }
                }
            }

            return specificNode;
        }

        /// <summary>
        /// プロジェクト設定読み込み
        /// </summary>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadProjectConfig()
        {
            // Becomes true only when the closing project tag is reached. A document that ends
            // without that tag returns false, while projectConfig still holds whatever was parsed
            // up to that point.
            bool result = false;
            try
            {
                // A new object is created on every call, so no values carry over from an earlier
                // parse. The two path defaults below are set before the loop, so files without
                // historical_path or auto_csv_path keep the Define values.
                projectConfig = new ProjectConfig();

                // 過去分履歴データ保存先初期化
                projectConfig.HistoricalPath = Define.HISTORY_DATA_SAVE_PATH;

                // CSVファイル自動出力設定の保存パス初期化
                projectConfig.AutoCsvPath = Define.AUTO_CSV_FILE_OUTPUT_PATH;

                // タグ一覧を読み込む
                while (talsaroXmlNodeReader.Read())
                {
                    // Child helpers such as ReadServerConfig consume their own subtrees. The
                    // elements this switch sees are therefore project's direct children, plus the
                    // descendants of any element the switch does not handle; those descendants
                    // fall through the switch and are ignored.
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        string buf;
                        // Matching uses LocalName, so a namespace prefix on an element in the file
                        // does not change which case runs.
                        switch (talsaroXmlNodeReader.LocalName)
                        {
                            case "version":
                                // バージョン
                                string version = talsaroXmlNodeReader.ReadString();
                                projectConfig.ProjectVersion = Convert.ToDouble(version);
                                break;

                            case "id":
                                // ID
                                string id = talsaroXmlNodeReader.ReadString();
                                // An empty or non-numeric id throws, and the whole project is
                                // discarded. ReadString returns an empty string rather than null
                                // for an empty element, so Convert.ToInt32's rule of returning 0
                                // for null never applies here.
                                projectConfig.ProjectId = Convert.ToInt32(id);
                                break;

                            case "name":
                                // プロジェクト名
                                projectConfig.ProjectName = talsaroXmlNodeReader.ReadString();
                                // Control characters in the name are replaced through
                                // ControlCharsUtil before storing. The same treatment is applied
                                // to the two paths, server and driver comments, signal names and
                                // units, group and monitor names, and alarm messages, but not to
                                // hosts, addresses or passwords.
                                projectConfig.ProjectName = this.ReplaceControlCode(projectConfig.ProjectName);
                                break;

                            case "broadcast":
                                // ブロードキャストアドレス
                                projectConfig.BroadcastAddress = talsaroXmlNodeReader.ReadString();
                                break;

                            case "alarm":
                                // 通知設定
                                buf = talsaroXmlNodeReader.GetAttribute(0);
                                // Attributes are read by position, so the enable flag has to be
                                // the first attribute and the port the second. Only the exact text
                                // "1" enables distribution. A missing attribute makes GetAttribute
                                // throw ArgumentOutOfRangeException, which fails the whole
                                // project.
                                projectConfig.IsAlarmDistribute = buf.Equals("1") ? true : false;
                                // ポート番号
                                buf = talsaroXmlNodeReader.GetAttribute(1);
                                projectConfig.AlarmPortNumber = Convert.ToInt32(buf);
                                break;

                            case "core_status":
                                // 通知設定
                                buf = talsaroXmlNodeReader.GetAttribute(0);
                                // Same positional layout as alarm: attribute 0 is the flag, true
                                // only for "1", and attribute 1 is the port number, which has to
                                // be numeric.
                                projectConfig.IsCoreStatusDistribute = buf.Equals("1") ? true : false;
                                // ポート番号
                                buf = talsaroXmlNodeReader.GetAttribute(1);
                                projectConfig.CoreStatusPortNumber = Convert.ToInt32(buf);
                                break;

                            case "historical_path":
                                // 過去分履歴データ保存先
                                projectConfig.HistoricalPath = talsaroXmlNodeReader.ReadString();
                                // A historical_path element replaces the default set before the
                                // loop even when its text is empty. An empty element therefore
                                // clears the path rather than keeping the default.
                                projectConfig.HistoricalPath = this.ReplaceControlCode(projectConfig.HistoricalPath);
                                break;

                            case "auto_csv_path":
                                // CSVファイル自動出力先
                                projectConfig.AutoCsvPath = talsaroXmlNodeReader.ReadString();
                                projectConfig.AutoCsvPath = this.ReplaceControlCode(projectConfig.AutoCsvPath);
                                break;

                            case "auto_csv_encording":
                                // 自動出力ファイルの文字コード
                                buf = talsaroXmlNodeReader.ReadString();
                                int encording = Convert.ToInt32(buf);
                                // Any non-zero value is normalised to 1, so "2" and "-1" both give
                                // 1 and "0" gives 0. An empty element throws in Convert.ToInt32
                                // before this line is reached.
                                projectConfig.AutoCsvUnicode = (encording != 0) ? 1 : 0;
                                break;

                            case "data_collection":
                                // Walks data_collection's children in its own loop until the
                                // closing data_collection tag. Only stop_when_closingviewer is
                                // recognised, and it counts as true only when its text is exactly
                                // "1".
                                while (talsaroXmlNodeReader.Read())
                                {
                                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                                    {
                                        if (talsaroXmlNodeReader.LocalName == "stop_when_closingviewer")
                                        {
                                            var str = talsaroXmlNodeReader.ReadString();
                                            projectConfig.IsStopCollectWhenClosingViewer = (str == "1") ? true : false;
                                        }
                                    }
                                    else
                                    {
                                        // Without this exit the nested loop would keep scanning
                                        // the remaining project children and ignore them, so the
                                        // outer switch would never see servers or the other
                                        // sections that follow.
                                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement && talsaroXmlNodeReader.LocalName.Equals("data_collection"))
                                        {
                                            break;
                                        }
                                    }
                                }
                                break;

                            case "delete_file":
                                // Each positional attribute is read only if it exists, so a
                                // delete_file element with fewer attributes leaves the later
                                // fields at their existing values. For example, two attributes set
                                // AutoDeleteMode and AutoDeleteDiscRemain but leave AutoDeleteDays
                                // untouched. All present values must be numeric, or
                                // Convert.ToInt32 throws.
                                if (talsaroXmlNodeReader.AttributeCount >= 1)
                                {
                                    projectConfig.AutoDeleteMode = Convert.ToInt32(talsaroXmlNodeReader.GetAttribute(0));
                                }
                                if (talsaroXmlNodeReader.AttributeCount >= 2)
                                {
                                    projectConfig.AutoDeleteDiscRemain = Convert.ToInt32(talsaroXmlNodeReader.GetAttribute(1));
                                }
                                if (talsaroXmlNodeReader.AttributeCount >= 3)
                                {
                                    projectConfig.AutoDeleteDays = Convert.ToInt32(talsaroXmlNodeReader.GetAttribute(2));
                                }

                                break;

                            case "diguard_setting":
                                // The diguard, xprotect and notify helpers return nothing. Each
                                // consumes its section up to its end tag, and any exception they
                                // raise ends the whole project parse through the catch below.
                                this.ReadDiguardSetting(projectConfig);
                                break;

                            case "xprotect_setting":
                                this.ReadXProtectSetting(projectConfig);
                                break;

                            case "notify_setting":
                                // notify_setting holds the PLC output, mail and indicator-lamp
                                // settings, each parsed by its own helper chain under
                                // ReadNotifySetting.
                                this.ReadNotifySetting(projectConfig);
                                break;

                            case "cloud_setting":
                                // bool.TryParse accepts only "true" or "false" in any letter case.
                                // A value such as "1" leaves CloudEnable false instead of failing
                                // the parse.
                                string strLastSent = talsaroXmlNodeReader.GetAttribute(0);
                                bool lastSent = false;
                                bool.TryParse(strLastSent, out lastSent);
                                projectConfig.CloudEnable = lastSent;

                                // The target cloud name is attribute 1 by position.
                                // ReadCloudSetting then consumes the rest of cloud_setting's
                                // subtree, returning at once if the element is empty.
                                projectConfig.TargetCloud = talsaroXmlNodeReader.GetAttribute(1);
                                this.ReadCloudSetting(projectConfig);
                                break;

                            case "servers":
                                // シーケンシャルサーバID
                                string header = talsaroXmlNodeReader.GetAttribute(0);
                                // SequentialServerId comes from the first attribute of servers.
                                // ReadServerConfig then reads every server up to the closing
                                // servers tag.
                                projectConfig.SequentialServerId = Convert.ToInt32(header);

                                // サーバ配下のタグ情報読み込み
                                if (ReadServerConfig(projectConfig) == false)
                                {
                                    // A failed servers section is turned into an exception so that
                                    // the shared catch below sets projectConfig to null. Every
                                    // kind of error in this method therefore ends in the same
                                    // state.
                                    throw new Exception("");
                                }
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            // Only the closing project tag marks success. The outer Read loop then
                            // finds nothing more under the root.
                            if (talsaroXmlNodeReader.LocalName.Equals("project"))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception thrown in this method, or let through by a helper, discards the
                // partly built project. projectConfig is set to null, so ProjectConfigObj never
                // exposes a half-read graph after an exception.
                LogWriter.Error(e.Message);
                projectConfig = null;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// サーバ設定読み込み
        /// </summary>
        /// <param name="pc"></param>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadServerConfig(ProjectConfig pc)
        {
            // Returns true only when the closing servers tag is reached. A false from
            // AddServerConfig or an exception stops the loop early with false.
            bool result = false;
            // The server being built between its start tag and its end tag. The field cases below
            // assume that a preceding server element has created it.
            ServerConfig sc = null;

            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        switch (talsaroXmlNodeReader.LocalName)
                        {
                            // Index is taken from pc.ServerCount before the server is added, so
                            // the first accepted server gets 0, the second 1, and so on. The
                            // server is added only at its end tag, so the count does not change
                            // while the server's children are being read.
                            case "server":
                                // サーバインスタンス
                                sc = new ServerConfig();

                                // INDEX値
                                sc.Index = pc.ServerCount;

                                // 親ノード
                                sc.ParentProjectConfig = pc;

                                // サーバID
                                string id = talsaroXmlNodeReader.GetAttribute(0);
                                // The server id is the element's first attribute by position. A
                                // missing attribute or non-numeric text throws, and the whole
                                // servers section fails.
                                sc.ServerId = Convert.ToInt32(id);
                                break;
                            case "host":
                                // ホスト
                                sc.Host = talsaroXmlNodeReader.ReadString();
                                break;
                            case "comment":
                                // コメント
                                sc.Comment = talsaroXmlNodeReader.ReadString();
                                // Comment text has control characters replaced, while host and
                                // driver_lib are stored exactly as read.
                                sc.Comment = this.ReplaceControlCode(sc.Comment);
                                break;
                            case "request_port":
                                // 要求ポート
                                string request = talsaroXmlNodeReader.ReadString();
                                // request_port, distribute_port and timeout all go through
                                // Convert.ToInt32. An empty element throws FormatException, and
                                // the catch returns false for the whole servers section.
                                sc.RequestPortNumber = Convert.ToInt32(request);
                                break;
                            case "distribute_port":
                                // 配信ポート
                                string distribute = talsaroXmlNodeReader.ReadString();
                                sc.DistributePortNumber = Convert.ToInt32(distribute);
                                break;
                            case "timeout":
                                // タイムアウト
                                string time = talsaroXmlNodeReader.ReadString();
                                sc.Timeout = Convert.ToInt32(time);
                                break;
                            case "driver_lib":
                                // ドライバライブラリ
                                sc.DriverLib = talsaroXmlNodeReader.ReadString();
                                break;
                            case "drivers":
                                // ドライバシーケンシャルID
                                string driverId = talsaroXmlNodeReader.GetAttribute(0);
                                // The drivers element carries the driver sequence counter in
                                // attribute 0. ReadDriverConfig then consumes everything up to the
                                // closing drivers tag, and a false result from it is turned into
                                // an exception so that this section fails too.
                                sc.SequentialDriverId = Convert.ToInt32(driverId);

                                // ドライバ配下のタグ情報読み込み
                                if (ReadDriverConfig(sc) == false)
                                {
                                    throw new Exception("");
                                }
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            // A server is registered only at its end tag, after all its children,
                            // including its drivers, have been read. If AddServerConfig rejects
                            // it, the loop stops and the method returns false.
                            if (talsaroXmlNodeReader.LocalName.Equals("server"))
                            {
                                result = pc.AddServerConfig(sc);
                                if (result == false)
                                {
                                    break;
                                }
                            }
                            else if (talsaroXmlNodeReader.LocalName.Equals("servers"))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception message is logged and swallowed, so the caller sees only false.
                // ReadProjectConfig turns that false into its own failure.
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// ドライバ設定読み込み
        /// </summary>
        /// <param name="parentServer"></param>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadDriverConfig(ServerConfig parentServer)
        {
            bool result = false;
            // The driver being built. Each driver element creates a fresh instance of the subclass
            // that its type selects.
            DriverConfig driver = null;

            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        if (talsaroXmlNodeReader.LocalName.Equals("driver"))
                        {
                            // Attribute 0 is the driver id and attribute 1 the type name, both by
                            // position. This differs from the tmpds layout read in ReadPlcConfig,
                            // where the type is attribute 0.
                            string id = talsaroXmlNodeReader.GetAttribute(0);
                            string type = talsaroXmlNodeReader.GetAttribute(1);

                            // Enum.Parse is case-sensitive here, so the type text must match a
                            // PLC_DRIVER_TYPE member name exactly; a numeric string is also
                            // accepted as an underlying value. An unknown name throws
                            // ArgumentException and fails the drivers section.
                            Define.PLC_DRIVER_TYPE parseType = (Define.PLC_DRIVER_TYPE)Enum.Parse(typeof(Define.PLC_DRIVER_TYPE), type);

                            // A type without a case creates no driver. The children of that driver
                            // element are then scanned by this loop and ignored, and parsing
                            // carries on with the next driver.
                            switch (parseType)
                            {
                                // Every branch follows the same order. It creates the subclass,
                                // sets Index from DriverCount before adding, and sets the id, type
                                // and parent. It then lets the type-specific reader consume the
                                // rest of the driver element, and only then calls AddDriverConfig.
                                case Define.PLC_DRIVER_TYPE.CUNIT:
                                    // Cユニットドライバ
                                    driver = new CUnitDriverConfig();

                                    // INDEX値
                                    driver.Index = parentServer.DriverCount;

                                    // ドライバID
                                    driver.DriverId = Convert.ToInt32(id);
                                    driver.DriverType = parseType;

                                    // 親ノード
                                    driver.ParentServerConfig = parentServer;

                                    // The boolean from the type-specific reader is not used, so
                                    // the driver is added with whatever fields were read. That
                                    // reader stops at the closing driver tag, which leaves this
                                    // loop positioned for the next driver.
                                    this.ReadCUnitDefine(driver);
                                    result = parentServer.AddDriverConfig(driver);
                                    if (result == false)
                                    {
                                        // A rejected driver returns false directly, without
                                        // logging. ReadServerConfig turns that false into an
                                        // exception.
                                        return false;
                                    }
                                    break;

                                case Define.PLC_DRIVER_TYPE.PC:
                                    // PCドライバ
                                    driver = new PcDriverConfig();

                                    // INDEX値
                                    driver.Index = parentServer.DriverCount;

                                    // ドライバID
                                    driver.DriverId = Convert.ToInt32(id);
                                    driver.DriverType = parseType;

                                    // 親ノード
                                    driver.ParentServerConfig = parentServer;

                                    this.ReadPcDefine(driver);
                                    result = parentServer.AddDriverConfig(driver);
                                    if (result == false)
                                    {
                                        return false;
                                    }
                                    break;

                                case Define.PLC_DRIVER_TYPE.EZPARTS:
                                    // EZパーツドライバ
                                    driver = new EZPartsDriverConfig();

                                    // INDEX値
                                    driver.Index = parentServer.DriverCount;

                                    // ドライバID
                                    driver.DriverId = Convert.ToInt32(id);
                                    driver.DriverType = parseType;

                                    // 親ノード
                                    driver.ParentServerConfig = parentServer;

                                    this.ReadEZPartsDefine(driver);
                                    result = parentServer.AddDriverConfig(driver);
                                    if (result == false)
                                    {
                                        return false;
                                    }
                                    break;

                                case Define.PLC_DRIVER_TYPE.OPC_DA:
                                // OPC DA and OPC UA share OpcDriverConfig. DriverType has to be
                                // set before ReadOpcDefine runs, because that method uses it to
                                // decide which attributes of the opc element to read.
                                case Define.PLC_DRIVER_TYPE.OPC_UA:
                                    // OPCドライバ
                                    driver = new OpcDriverConfig();

                                    // INDEX値
                                    driver.Index = parentServer.DriverCount;

                                    // ドライバID
                                    driver.DriverId = Convert.ToInt32(id);
                                    driver.DriverType = parseType;

                                    // 親ノード
                                    driver.ParentServerConfig = parentServer;

                                    this.ReadOpcDefine(driver);
                                    result = parentServer.AddDriverConfig(driver);
                                    if (result == false)
                                    {
                                        return false;
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("drivers"))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors such as a bad id, an unknown type name or a failed cast in a
                // type-specific reader end up here. The section then ends with false.
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// CUnitドライバ定義読み込み
        /// </summary>
        /// <param name="driverConfig"></param>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadCUnitDefine(DriverConfig driverConfig)
        {
            bool result = false;
            // The cast sits outside the try block. A driverConfig of another type therefore throws
            // InvalidCastException to the caller, which handles it in its own catch, instead of
            // this method returning false.
            CUnitDriverConfig cunitDriver = (CUnitDriverConfig)driverConfig;

            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        // Only direct children of driver are expected here. Subsections such as
                        // refresh_units, io_units and signals are consumed by their own readers,
                        // so their inner elements never reach this switch.
                        switch (talsaroXmlNodeReader.LocalName)
                        {
                            case "driver_host":
                                // ドライバホスト
                                cunitDriver.DriverHost = talsaroXmlNodeReader.ReadString();
                                break;

                            case "driver_port":
                                // ドライバポートNo
                                string driverPort = talsaroXmlNodeReader.ReadString();
                                // driver_port, interruption_number and target_cpu use
                                // Convert.ToInt32. An empty element throws, and the driver read
                                // ends with false, leaving the fields read before it set.
                                cunitDriver.DriverPort = Convert.ToInt32(driverPort);
                                break;

                            case "comment":
                                // コメント
                                cunitDriver.Comment = talsaroXmlNodeReader.ReadString();
                                cunitDriver.Comment = this.ReplaceControlCode(cunitDriver.Comment);
                                break;

                            case "interruption_number":
                                // CPUカード局番
                                string buf = talsaroXmlNodeReader.ReadString();
                                cunitDriver.InterruptionNumber = Convert.ToInt32(buf);
                                break;

                            case "target_cpu":
                                // ターゲットCPU番号
                                string target = talsaroXmlNodeReader.ReadString();
                                // ReadIOUnitDefine compares TargetCpuNo with each io_unit index to
                                // decide which I/O unit gets the CControllerSetting. target_cpu
                                // therefore has to come before io_units in the file to take
                                // effect.
                                cunitDriver.TargetCpuNo = Convert.ToInt32(target);
                                break;

                            // Each sub-reader consumes its section up to its own end tag. Their
                            // boolean results are not used, so when a subsection fails, the rest
                            // of this driver is read from wherever that sub-reader stopped.
                            case "refresh_units":
                                // 周期リフレッシュデバイス定義
                                this.ReadRefreshDefine(cunitDriver);
                                break;

                            case "io_units":
                                // IOユニット定義
                                this.ReadIOUnitDefine(cunitDriver);
                                break;

                            case "signals":
                                // シグナルシーケンシャルID
                                string signalId = talsaroXmlNodeReader.GetAttribute(0);
                                // In this reader the signals element must carry the sequence
                                // attribute. The PC, EZParts and OPC readers check AttributeCount
                                // first and accept a signals element without it.
                                driverConfig.SequentialSignalId = Convert.ToInt32(signalId);

                                // シグナル配下のタグ情報読み込み
                                this.ReadDriverSignalDefine(cunitDriver);
                                break;

                            // Alarms look up signals by id while they are being read. Alarm
                            // conditions therefore resolve only against signals that appeared
                            // earlier in this driver.
                            case "alarms":
                                // アラーム読み込み
                                this.ReadDriverAlarmDefine(cunitDriver);
                                break;

                            // Groups resolve their collect entries against signals already added
                            // to the driver. A group that appears before signals finds none of
                            // them and silently drops those entries.
                            case "groups":
                                // グループシーケンシャルID
                                string groupId = talsaroXmlNodeReader.GetAttribute(0);
                                driverConfig.SequentialGroupId = Convert.ToInt32(groupId);

                                // グループ読み込み
                                this.ReadDriverGroupDefine(cunitDriver);
                                break;

                            case "monitors":
                                // モニターシーケンシャルID
                                string monitorId = talsaroXmlNodeReader.GetAttribute(0);
                                // The monitor sequence id is attribute 0 and has to be numeric.
                                // ReadDriverMonitorDefine then reads up to the closing monitors
                                // tag.
                                driverConfig.SequentialMonitorId = Convert.ToInt32(monitorId);

                                // モニター配下のタグ情報読み込み
                                this.ReadDriverMonitorDefine(cunitDriver);
                                break;

                            case "tables":
                                // データベーステーブルシーケンシャルID
                                string dbeId = talsaroXmlNodeReader.GetAttribute(0);
                                // One tables element yields one database config and one alarm
                                // database config for this driver, both added when the tables
                                // element closes.
                                driverConfig.SequentialDatabaseId = Convert.ToInt32(dbeId);

                                // テーブル配下のタグ情報読み込み
                                this.ReadDriverDatabaseDefine(cunitDriver);
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            // The driver section ends at its own closing tag. End tags from
                            // subsections were consumed by their readers, so the first closing
                            // driver tag seen here belongs to this driver.
                            if (talsaroXmlNodeReader.LocalName.Equals("driver"))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 周期リフレッシュ読み込み
        /// </summary>
        /// <param name="cunitDriver"></param>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadRefreshDefine(CUnitDriverConfig cunitDriver)
        {
            bool result = false;

            int cpuNo = -1; // 設定対象CPU(デフォルト値-1)
            // total starts at -1 and is overwritten by each refresh element. It is copied onto the
            // CPU entry every time a setting under that refresh is stored.
            int total = -1;
            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        switch (talsaroXmlNodeReader.LocalName)
                        {
                            // 配置面 XMLにインスタンスがない場合は cpuNo = -1 となる
                            case "refresh":
                                // Attribute 0 is a 1-based CPU number and attribute 1 the total
                                // size. For example, cpu "2" with total "64" gives cpuNo 1 and
                                // total 64.
                                var strCpuno = talsaroXmlNodeReader.GetAttribute(0);
                                var strTotal = talsaroXmlNodeReader.GetAttribute(1);

                                // A CPU number of "0" also gives -1. The setting case then treats
                                // it the same as a missing refresh element and rejects the
                                // section.
                                cpuNo = Convert.ToInt32(strCpuno) - 1;
                                total = Convert.ToInt32(strTotal);
                                break;

                            // 機構部設定
                            case "setting":
                                // XMLの途中で<refresh>インスタンスが見つからず cpuNo = -1 のまま処理が渡っていたらエラーにする
                                if (cpuNo == -1)
                                {
                                    // The exception is caught below, which logs it and returns
                                    // false for the whole refresh_units section.
                                    throw new Exception("");
                                }

                                // Attributes are positional: 0 is the 1-based setting index, 1 the
                                // top device text and 2 the device size.
                                var strIndex = talsaroXmlNodeReader.GetAttribute(0);
                                var top = talsaroXmlNodeReader.GetAttribute(1);
                                var strSize = talsaroXmlNodeReader.GetAttribute(2);

                                // Converted to 0-based like the CPU number. Under cpu "1", setting
                                // index "1" with size "32" writes
                                // multiCpuRefresh[0].refreshSetting[0].DeviceSize = 32.
                                int index = Convert.ToInt32(strIndex) - 1;
                                int size = Convert.ToInt32(strSize);

                                // A CPU or setting index outside the sizes of multiCpuRefresh or
                                // refreshSetting throws. The catch then returns false, keeping the
                                // entries already written.
                                cunitDriver.multiCpuRefresh[cpuNo].totalSize = total;
                                cunitDriver.multiCpuRefresh[cpuNo].refreshSetting[index].TopDevice = top;
                                cunitDriver.multiCpuRefresh[cpuNo].refreshSetting[index].DeviceSize = size;
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("refresh_units"))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// IOユニット定義読み込み
        /// </summary>
        /// <param name="cunitDriver"></param>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadIOUnitDefine(CUnitDriverConfig cunitDriver)
        {
            bool result = false;

            // index holds the current io_unit number and is used directly, not converted from
            // 1-based as in ReadRefreshDefine. commonIndex and cControllerIndex count device
            // elements within the current unit, to number device elements that lack an id
            // attribute.
            int index = 0;
            int commonIndex = 0;
            int cControllerIndex = 0;
            // unitType, refresh and setting carry state from the most recent io_unit element to
            // the device elements that follow it until the next io_unit.
            Define.UNIT_TYPE unitType = Define.UNIT_TYPE.DX_DY;
            CUnitDriverConfig.LinkDeviceSetting refresh = null;
            CUnitDriverConfig.CControllerSetting setting = null;

            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        // IOユニット数を超えた設定を読み飛ばす
                        if ((0 > index) || ((Define.IO_ASSIGN_DEF_MAX_R12CCPUV - 1) < index))
                        {
                            // This skip runs for every element, io_unit included. Once an io_unit
                            // with an out-of-range index is read, every later element is skipped
                            // until the closing io_units tag, which the else branch handles.
                            continue;
                        }

                        switch (talsaroXmlNodeReader.LocalName)
                        {
                            case "io_unit":
                                var strIndex = talsaroXmlNodeReader.GetAttribute(0);
                                var type = talsaroXmlNodeReader.GetAttribute(1);
                                // assurance is optional, and a missing attribute is treated as
                                // "0". Convert.ToBoolean on the resulting int gives true for any
                                // non-zero value, so "2" also means true.
                                var optional = talsaroXmlNodeReader.GetAttribute("assurance");
                                optional = optional ?? "0";
                                var isAssurance = Convert.ToInt32(optional);

                                // Valid indexes run from 0 to IO_ASSIGN_DEF_MAX_R12CCPUV - 1. A
                                // unit outside that range is not stored and switches on the skip
                                // described above.
                                index = Convert.ToInt32(strIndex);
                                // IOユニット数を超えた設定を読み飛ばす
                                if ((0 > index) || ((Define.IO_ASSIGN_DEF_MAX_R12CCPUV - 1) < index))
                                {
                                    continue;
                                }

                                // The unit type text must match a UNIT_TYPE member exactly. An
                                // unknown name throws and ends the io_units read with false.
                                unitType = (Define.UNIT_TYPE)Enum.Parse(typeof(Define.UNIT_TYPE), type);
                                cunitDriver.ioAssign[index].Type = unitType;

                                // ターゲットCPU=CPUカードかリモートCCか
                                if ((Define.UNIT_TYPE.CPU_RE == unitType) || (Define.UNIT_TYPE.REMOTE_CC == unitType))
                                {
                                    // CPU_RE and REMOTE_CC units get a new LinkDeviceSetting as
                                    // their collect setting. The lb_device and lw_device cases
                                    // below write into it through refresh.
                                    refresh = new CUnitDriverConfig.LinkDeviceSetting();
                                    cunitDriver.ioAssign[index].collectSetting = refresh;
                                    refresh.IsAssurance = Convert.ToBoolean(isAssurance);
                                }
                                // Reset for each unit so that lb_device and lw_device elements
                                // without an id are numbered from 0 within every unit.
                                commonIndex = 0;

                                // ターゲットの場合はCC領域設定を初期化
                                if ((Define.UNIT_TYPE.IO == unitType) && (index == cunitDriver.TargetCpuNo))
                                {
                                    // Only the IO-type unit whose index equals TargetCpuNo
                                    // receives a CControllerSetting, and cpu_device elements write
                                    // into it through setting. For example, with TargetCpuNo 3,
                                    // io_unit 3 of type IO gets one and io_unit 2 of type IO does
                                    // not.
                                    setting = new CUnitDriverConfig.CControllerSetting();
                                    cunitDriver.ioAssign[index].collectSetting = setting;
                                }

                                // ターゲットCPUのCC#11-13の定義数をカウントする初期化
                                cControllerIndex = 0;

                                break;

                            case "comment":
                                // コメント
                                cunitDriver.ioAssign[index].Comment = talsaroXmlNodeReader.ReadString();
                                break;

                            case "xycount":
                                // XY合計数
                                var strXYCount = talsaroXmlNodeReader.ReadString();

                                // インスタンスの値が空文字列の場合はXY合計数が設定されなかったものとして取得をスキップする
                                if ("" == strXYCount)
                                {
                                    break;
                                }

                                // An empty xycount or xynumber keeps the I/O assignment's existing
                                // value instead of throwing. Non-numeric text still throws.
                                cunitDriver.ioAssign[index].XYCount = Convert.ToInt32(strXYCount);
                                break;

                            case "xynumber":
                                // XY開始アドレス
                                var strXYNumber = talsaroXmlNodeReader.ReadString();

                                // インスタンスの値が空文字列の場合はXY開始アドレスが設定されなかったものとして取得をスキップする
                                if ("" == strXYNumber)
                                {
                                    break;
                                }

                                // The start address is parsed as hexadecimal, so "3F0" becomes
                                // 1008 and "10" becomes 16. A decimal reading of the same text
                                // would differ.
                                cunitDriver.ioAssign[index].XYNumber = Convert.ToInt32(strXYNumber, 16);
                                break;

                            case "target":
                                // ターゲット設定
                                var buf = talsaroXmlNodeReader.ReadString();
                                // Only the exact text "1" marks the unit as target. Every other
                                // value, including an empty one, clears the flag.
                                if ("1" == buf)
                                {
                                    cunitDriver.ioAssign[index].IsTarget = true;
                                }
                                else
                                {
                                    cunitDriver.ioAssign[index].IsTarget = false;
                                }
                                break;

                            case "lb_device":
                                // An explicit id attribute is used when present. Otherwise
                                // commonIndex, which lb_device and lw_device share, supplies it.
                                // Three id-less elements in the order lb, lw, lb within one unit
                                // get ids 0, 1 and 2 when each start value is longer than two
                                // characters.
                                string lbDeviceId = talsaroXmlNodeReader.GetAttribute("id");

                                // 古い設定ファイル対応　lb_deviceに"id"が無い場合は共通デバイス数のインデックスを代入
                                if (lbDeviceId == null)
                                {
                                    lbDeviceId = commonIndex.ToString();
                                }
                                int lbId = Convert.ToInt32(lbDeviceId);

                                string lbDeviceType = "";
                                // start is required: a missing attribute makes the Length check
                                // throw, which ends the io_units read with false.
                                var lbStart = talsaroXmlNodeReader.GetAttribute("start");
                                // Any start longer than two characters has its first two
                                // characters removed as the prefix, without checking what they
                                // are; "LB0100" becomes type "LB" with start "0100". A start of
                                // two characters or fewer keeps an empty type, stays unchanged and
                                // does not advance commonIndex.
                                if (2 < lbStart.Length)
                                {
                                    lbDeviceType = "LB";
                                    lbStart = lbStart.Substring(lbDeviceType.Length);
                                    commonIndex++;
                                }

                                // Only CPU_RE and REMOTE_CC units have a LinkDeviceSetting, so an
                                // lb_device under any other unit type is parsed and then dropped.
                                if ((Define.UNIT_TYPE.REMOTE_CC == unitType) || (Define.UNIT_TYPE.CPU_RE == unitType))
                                {
                                    refresh.linkDeviceSetting[lbId].DeviceType = lbDeviceType;
                                    refresh.linkDeviceSetting[lbId].StartAddr = lbStart;
                                    // The size attribute is multiplied by 16 for LB, so size "4"
                                    // gives 64 points. lw_device below stores its size unchanged.
                                    refresh.linkDeviceSetting[lbId].Points = Convert.ToInt32(talsaroXmlNodeReader.GetAttribute("size")) * 16;
                                }
                                break;

                            case "lw_device":
                                string lwDeviceId = talsaroXmlNodeReader.GetAttribute("id");

                                // 古い設定ファイル対応　lw_deviceに"id"が無い場合は共通デバイス数のインデックスを代入
                                if (lwDeviceId == null)
                                {
                                    lwDeviceId = commonIndex.ToString();
                                }
                                int lwId = Convert.ToInt32(lwDeviceId);

                                string lwDeviceType = "";
                                var lwStart = talsaroXmlNodeReader.GetAttribute("start");
                                // Same rule as for LB: the first two characters are dropped, so
                                // "LW0200" gives type "LW" and start "0200", and the shared
                                // commonIndex advances.
                                if (2 < lwStart.Length)
                                {
                                    lwDeviceType = "LW";
                                    lwStart = lwStart.Substring(lwDeviceType.Length);
                                    commonIndex++;
                                }

                                if ((Define.UNIT_TYPE.REMOTE_CC == unitType) || (Define.UNIT_TYPE.CPU_RE == unitType))
                                {
                                    refresh.linkDeviceSetting[lwId].DeviceType = lwDeviceType;
                                    refresh.linkDeviceSetting[lwId].StartAddr = lwStart;
                                    refresh.linkDeviceSetting[lwId].Points = Convert.ToInt32(talsaroXmlNodeReader.GetAttribute("size"));
                                }
                                break;

                            case "dx_device":
                                // DX and DY ranges use positional attributes: 0 is the start
                                // address text, kept as text, and 1 the size, which must be
                                // numeric.
                                cunitDriver.ioAssign[index].DXStartAddr = talsaroXmlNodeReader.GetAttribute(0);
                                cunitDriver.ioAssign[index].DXSize = Convert.ToInt32(talsaroXmlNodeReader.GetAttribute(1));
                                break;

                            case "dy_device":
                                cunitDriver.ioAssign[index].DYStartAddr = talsaroXmlNodeReader.GetAttribute(0);
                                cunitDriver.ioAssign[index].DYSize = Convert.ToInt32(talsaroXmlNodeReader.GetAttribute(1));
                                break;

                            case "cpu_device":
                                // A cpu_device without an id takes cControllerIndex. That counter
                                // advances only for cpu_device elements whose start had a
                                // recognised prefix.
                                string ccDeviceId = talsaroXmlNodeReader.GetAttribute("id");

                                // 古い設定ファイル対応　cpu_deviceに"id"が無い場合はCCデバイス数のインデックスを代入
                                if (ccDeviceId == null)
                                {
                                   ccDeviceId = cControllerIndex.ToString();
                                }
                                int ccId = Convert.ToInt32(ccDeviceId);

                                string ccDeviceType = "";
                                string ccStart = talsaroXmlNodeReader.GetAttribute("start");

                                // "ZR"は特別処理しているので、最初、ここで実行している
                                if (ccStart.StartsWith("ZR") && 2 < ccStart.Length)
                                {
                                    // ZR is the only two-letter prefix and is checked separately:
                                    // "ZR2000" gives type "ZR" and start "2000". A bare "ZR" fails
                                    // the length test and ends with an empty type, because Z is
                                    // not among the one-letter prefixes below.
                                    ccDeviceType = "ZR";
                                    ccStart = ccStart.Substring("ZR".Length);
                                    cControllerIndex++;
                                }
                                else
                                {
                                    if (1 < ccStart.Length)
                                    {
                                        // The one-letter prefixes M, B, D and W are split off, so
                                        // "D100" gives type "D" and start "100". Any other start,
                                        // such as "X10", keeps an empty type and its full text and
                                        // does not advance cControllerIndex.
                                        if (ccStart.StartsWith("M") || ccStart.StartsWith("B") || ccStart.StartsWith("D") || ccStart.StartsWith("W"))
                                        {
                                            ccDeviceType = ccStart.Substring(0, 1);
                                            ccStart = ccStart.Substring(ccDeviceType.Length);
                                            cControllerIndex++;
                                        }

                                    }
                                }

                                // Stored only for IO-type units, in setting, the
                                // CControllerSetting created for the target I/O unit.
                                if (Define.UNIT_TYPE.IO == unitType)
                                {
                                    setting.cControllerSetting[ccId].DeviceType = ccDeviceType;
                                    setting.cControllerSetting[ccId].StartAddr = ccStart;
                                    // M and B sizes are multiplied by 16 and all other sizes kept,
                                    // so size "2" gives 32 points for M but 2 points for D or ZR.
                                    if (("M" == ccDeviceType) || ("B" == ccDeviceType))
                                    {
                                        setting.cControllerSetting[ccId].Points = Convert.ToInt32(talsaroXmlNodeReader.GetAttribute("size")) * 16;
                                    }
                                    else
                                    {
                                        setting.cControllerSetting[ccId].Points = Convert.ToInt32(talsaroXmlNodeReader.GetAttribute("size"));
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("io_units"))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Index, parse and missing-attribute errors anywhere in io_units end up here.
                // Entries already written into ioAssign stay as they are.
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// PCドライバ定義読み込み
        /// </summary>
        /// <param name="driverConfig"></param>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadPcDefine(DriverConfig driverConfig)
        {
            bool result = false;
            // The cast sits outside the try, as in the other type-specific readers. ReadPlcConfig
            // also passes its own PC driver object here, which has to be assignable to
            // PcDriverConfig for the cast to succeed.
            PcDriverConfig pcDriver = (PcDriverConfig)driverConfig;

            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        switch (talsaroXmlNodeReader.LocalName)
                        {
                            // 接続先ホスト
                            case "driver_host":
                                pcDriver.DriverHost = talsaroXmlNodeReader.ReadString();
                                break;

                            // 接続先ポート
                            case "driver_port":
                                string driverPort = talsaroXmlNodeReader.ReadString();
                                pcDriver.DriverPort = Convert.ToInt32(driverPort);
                                break;

                            // コメント
                            case "comment":
                                pcDriver.Comment = talsaroXmlNodeReader.ReadString();
                                pcDriver.Comment = this.ReplaceControlCode(pcDriver.Comment);
                                break;

                            // ボードタイプ
                            case "board_type":
                                string boardType = talsaroXmlNodeReader.ReadString();
                                // Enum.Parse requires a PC_BOARD_TYPE member name. An unknown
                                // board type ends the driver read with false.
                                pcDriver.PcBoardType = (Define.PC_BOARD_TYPE)Enum.Parse(typeof(Define.PC_BOARD_TYPE), boardType);

                                // FLnetボードの場合、FLnetボード設定のインスタンスを作成する
                                if (pcDriver.PcBoardType == Define.PC_BOARD_TYPE.FLNET)
                                {
                                    // A new FLnetBoardConfig is created whenever board_type is
                                    // FLNET, and it replaces any earlier one. FLnet fields read
                                    // before board_type are therefore lost, so board_type has to
                                    // precede flnet_address and the other FLnet elements.
                                    pcDriver.FlNetboardConfig = new FLnetBoardConfig();
                                }

                                break;
                            // ボードナンバー
                            case "board_number":
                                var boardNo = talsaroXmlNodeReader.ReadString();
                                // Numeric PC fields, the board number and all FLnet numbers
                                // included, use Convert.ToInt32. An empty value throws and the
                                // driver read returns false.
                                pcDriver.PcBoardNumber = Convert.ToInt32(boardNo);
                                break;

                            // FLNETアドレス
                            case "flnet_address":
                                pcDriver.FlNetboardConfig.FLnetIPAddress = talsaroXmlNodeReader.ReadString();
                                break;

                            // トークンタイムアウト
                            case "token_timeout":
                                var tokenTimeout = talsaroXmlNodeReader.ReadString();
                                pcDriver.FlNetboardConfig.TokenMonitorTimeout = Convert.ToInt32(tokenTimeout);
                                break;

                            // 最低フレームサイクル
                            case "minimum_frame_cycle":
                                var minFrameCycle = talsaroXmlNodeReader.ReadString();
                                pcDriver.FlNetboardConfig.MinimumFrameCycle = Convert.ToInt32(minFrameCycle);
                                break;

                            // ノード名
                            case "node_name":
                                pcDriver.FlNetboardConfig.NodeName = talsaroXmlNodeReader.ReadString();
                                break;

                            // 伝送速度(kbps)
                            case "transfer_rate":
                                var transferRate = talsaroXmlNodeReader.ReadString();
                                pcDriver.FlNetboardConfig.TransferRate = Convert.ToInt32(transferRate);
                                break;

                            // COM1先頭アドレス
                            case "com1_address":
                                var com1Address = talsaroXmlNodeReader.ReadString();
                                pcDriver.FlNetboardConfig.Com1Address = Convert.ToInt32(com1Address);
                                break;

                            // COM1エリアサイズ
                            case "com1_size":
                                var com1Size = talsaroXmlNodeReader.ReadString();
                                pcDriver.FlNetboardConfig.Com1Size = Convert.ToInt32(com1Size);
                                break;

                            // COM2先頭アドレス
                            case "com2_address":
                                var com2Address = talsaroXmlNodeReader.ReadString();
                                pcDriver.FlNetboardConfig.Com2Address = Convert.ToInt32(com2Address);
                                break;

                            // COM2エリアサイズ
                            case "com2_size":
                                var com2Size = talsaroXmlNodeReader.ReadString();
                                pcDriver.FlNetboardConfig.Com2Size = Convert.ToInt32(com2Size);
                                break;

                            case "signals":

                                string signalId;
                                // シグナルシーケンシャルID
                                if (talsaroXmlNodeReader.AttributeCount > 0)
                                {
                                    // The signal sequence attribute is optional here. When it is
                                    // absent, SequentialSignalId keeps its existing value and the
                                    // signals are still read.
                                    signalId = talsaroXmlNodeReader.GetAttribute(0);
                                    driverConfig.SequentialSignalId = Convert.ToInt32(signalId);
                                }

                                // シグナル配下のタグ情報読み込み
                                this.ReadDriverSignalDefine(pcDriver);
                                break;

                            case "alarms":
                                // アラーム読み込み
                                this.ReadDriverAlarmDefine(pcDriver);
                                break;

                            case "groups":
                                // グループシーケンシャルID
                                string groupId = talsaroXmlNodeReader.GetAttribute(0);
                                driverConfig.SequentialGroupId = Convert.ToInt32(groupId);

                                // グループ配下のタグ情報読み込み
                                this.ReadDriverGroupDefine(pcDriver);
                                break;

                            case "monitors":
                                // モニターシーケンシャルID
                                string monitorId = talsaroXmlNodeReader.GetAttribute(0);
                                driverConfig.SequentialMonitorId = Convert.ToInt32(monitorId);

                                // モニター配下のタグ情報読み込み
                                this.ReadDriverMonitorDefine(pcDriver);
                                break;


                            case "tables":
                                // データベーステーブルシーケンシャルID
                                string dbeId = talsaroXmlNodeReader.GetAttribute(0);
                                driverConfig.SequentialDatabaseId = Convert.ToInt32(dbeId);

                                // テーブル配下のタグ情報読み込み
                                this.ReadDriverDatabaseDefine(pcDriver);
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            // The PC section, like the other driver readers, ends at the closing
                            // driver tag. ReadDriverConfig and ReadPlcConfig rely on that to
                            // resume at the next sibling.
                            if (talsaroXmlNodeReader.LocalName.Equals("driver"))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// EZパーツドライバ定義読み込み
        /// </summary>
        /// <param name="driverConfig"></param>
        /// <returns></returns>
        private bool ReadEZPartsDefine(DriverConfig driverConfig)
        {
            bool result = false;
            // Shared by the project path and by ReadPlcConfig, which passes its own EZParts driver
            // object. Both must be castable to EZPartsDriverConfig.
            EZPartsDriverConfig ezpartsDriver = (EZPartsDriverConfig)driverConfig;

            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        switch (talsaroXmlNodeReader.LocalName)
                        {
                            // 接続先ホスト
                            case "driver_host":
                                ezpartsDriver.DriverHost = talsaroXmlNodeReader.ReadString();
                                break;

                            // 接続先ポート
                            case "driver_port":
                                string driverPort = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.DriverPort = Convert.ToInt32(driverPort);
                                break;

                            // コメント
                            case "comment":
                                ezpartsDriver.Comment = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.Comment = this.ReplaceControlCode(ezpartsDriver.Comment);
                                break;
                            // CPUタイプ文字列
                            case "cpu_type_str":
                                // string.Compare is case-sensitive here, so only the exact literal
                                // checked below is rewritten. The same model text in another
                                // letter case is stored unchanged.
                                ezpartsDriver.CpuTypeStr = talsaroXmlNodeReader.ReadString();

                                // FX3UCをFX3U(C)に置き換え
                                if (string.Compare(ezpartsDriver.CpuTypeStr, "FX3UC") == 0)
                                {
                                    ezpartsDriver.CpuTypeStr = "FX3U(C)";
                                }
                                break;
                            // ネットワーク番号
                            case "network_number":
                                string networkNumber = talsaroXmlNodeReader.ReadString();
                                // Every numeric EZParts field below uses Convert.ToInt32. An empty
                                // or non-numeric value throws and the catch returns false for the
                                // driver, leaving the earlier fields set and the later ones
                                // unread.
                                ezpartsDriver.NetworkNumber = Convert.ToInt32(networkNumber);
                                break;
                            // ステーション番号
                            case "station_number":
                                string stationNumber = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.StationNumber = Convert.ToInt32(stationNumber);
                                break;
                            // ユニット番号
                            case "unit_number":
                                string unitNumber = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.UnitNumber = Convert.ToInt32(unitNumber);
                                break;
                            // 接続先ユニット番号
                            case "connect_unit_number":
                                string connectUnitNumber = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.ConnectUnitNumber = Convert.ToInt32(connectUnitNumber);
                                break;
                            // IOナンバー
                            case "io_number":
                                string ioNumber = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.IONumber = Convert.ToInt32(ioNumber);
                                break;
                            // CPUタイプ
                            case "cpu_type":
                                string cpuType = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.CpuType = Convert.ToInt32(cpuType);
                                break;
                            // ネットワークタイプ
                            case "unit_type":
                                string unitType = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.UnitType = Convert.ToInt32(unitType);
                                break;
                            // パケットタイプ
                            case "packet_type":
                                string packetType = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.PacketType = Convert.ToInt32(packetType);
                                break;
                            // プロトコル
                            case "protocol_type":
                                string protocolType = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.ProtocolType = Convert.ToInt32(protocolType);
                                break;
                            // ポート番号
                            case "port_number":
                                string portNumber = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.PortNumber = Convert.ToInt32(portNumber);
                                break;
                            // ボーレート
                            case "baud_rate":
                                string baudRate = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.BaudRate = Convert.ToInt32(baudRate);
                                break;
                            // データビット
                            case "data_bits":
                                string dataBits = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.DataBits = Convert.ToInt32(dataBits);
                                break;
                            // パリティ
                            case "parity":
                                string parity = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.Parity = Convert.ToInt32(parity);
                                break;
                            // ストップビット
                            case "stop_bits":
                                string stopBits = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.StopBits = Convert.ToInt32(stopBits);
                                break;
                            // コントロール
                            case "control":
                                string control = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.Control = Convert.ToInt32(control);
                                break;
                            // ホスト局番
                            case "host_address":
                                // host_address is kept as text, unlike the numeric network and
                                // station fields around it.
                                ezpartsDriver.HostAddress = talsaroXmlNodeReader.ReadString();
                                break;
                            // CPUタイムアウト値
                            case "cpu_timeout":
                                string cpuTimeOut = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.CpuTimeOut = Convert.ToInt32(cpuTimeOut);
                                break;
                            // タイムアウト値
                            case "timeout":
                                string timeOut = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.TimeOut = Convert.ToInt32(timeOut);
                                break;
                            // 計算チェック
                            case "sum_check":
                                string sumCheck = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.SumCheck = Convert.ToInt32(sumCheck);
                                break;
                            // 自ステーションネットワーク番号
                            case "source_network_number":
                                string srcNetWorkNo = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.SourceNetworkNumber = Convert.ToInt32(srcNetWorkNo);
                                break;
                            // 自ステーション局番
                            case "source_station_number":
                                string srcStationNo = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.SourceStationNumber = Convert.ToInt32(srcStationNo);
                                break;
                            // 通信先I/F番号
                            case "destination_port_number":
                                string destPortNo = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.DestinationPortNumber = Convert.ToInt32(destPortNo);
                                break;
                            // 通信先I/O番号
                            case "destination_io_number":
                                string destIONo = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.DestinationIONumber = Convert.ToInt32(destIONo);
                                break;
                            // マルチドロップチャンネル局番
                            case "multi_drop_channel_number":
                                string chNum = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.MultiDropChannelNumber = Convert.ToInt32(chNum);
                                break;
                            // 中継ネットワーク種別
                            case "through_network_type":
                                string throNet = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.ThroughNetworkType = Convert.ToInt32(throNet);
                                break;
                            // インテリジェント優先指定ビット
                            case "intelligent_preference_bit":
                                string prefBit = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.IntelligentPreferenceBit = Convert.ToInt32(prefBit);
                                break;
                            // 交信データのコードビット
                            case "did_property_bit":
                                string didPropertyBit = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.DidPropertyBit = Convert.ToInt32(didPropertyBit);
                                break;
                            // 相手機器とEthernet接続時のデータ形式
                            case "dsid_property_bit":
                                string dsidPropertyBit = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.DsidPropertyBit = Convert.ToInt32(dsidPropertyBit);
                                break;
                            // シリアルオープン処理情報(GX Developer直結コントローラ)
                            case "cnct_cpu_define":
                                // The cnct_* elements are stored as raw strings, with no parsing
                                // and no control-character replacement.
                                ezpartsDriver.CnctCpuDefineStr = talsaroXmlNodeReader.ReadString();
                                break;
                            // シリアルオープン処理情報(MELSECNET)
                            case "cnct_cpu3_define":
                                ezpartsDriver.CnctCpu3DefineStr = talsaroXmlNodeReader.ReadString();
                                break;
                            // シリアルオープン処理情報(Ethernetボード)
                            case "cnct_epc_define":
                                ezpartsDriver.CnctEpcDefineStr = talsaroXmlNodeReader.ReadString();
                                break;
                            // シリアルオープン処理情報(CCマルチファンクションボード,QnAマルチファンクションボード,Ethernetポート,CPUボード以外)
                            case "cnct_ep2_define":
                                ezpartsDriver.CnctEp2DefineStr = talsaroXmlNodeReader.ReadString();
                                break;
                            // シリアルオープン処理情報(ACPUマルチファンクションボード,AnUマルチファンクションボード)
                            case "cnct_ep3_define":
                                ezpartsDriver.CnctEp3DefineStr = talsaroXmlNodeReader.ReadString();
                                break;
                            // シリアルオープン処理情報(Cnct指定なし)
                            case "cnct_param_define":
                                ezpartsDriver.CnctParamDefineStr = talsaroXmlNodeReader.ReadString();
                                break;
                            // LLTサポート
                            case "use_llt":
                                // At most one of the three flags becomes true: "1" sets IsUseLLT,
                                // "2" IsUseLLT2 and "3" IsUseLLT3. Any other value, "0" included,
                                // clears all three.
                                var useLlt = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.IsUseLLT = useLlt.Equals("1") ? true : false;
                                ezpartsDriver.IsUseLLT2 = useLlt.Equals("2") ? true : false;
                                ezpartsDriver.IsUseLLT3 = useLlt.Equals("3") ? true : false;
                                break;
                            case "is_other_station":
                                var otherStation = talsaroXmlNodeReader.ReadString();
                                // Only "1" turns the other-station mode on. host_network_number
                                // and host_station_number are read regardless of this flag.
                                ezpartsDriver.IsOtherStation = otherStation.Equals("1") ? true : false;
                                break;
                            //他局局設定パラメータ
                            case "host_network_number":
                                string hostNetNumber = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.HostNetworkNumber = Convert.ToInt32(hostNetNumber);
                                break;
                            case "host_station_number":
                                string hostStationIONumber = talsaroXmlNodeReader.ReadString();
                                ezpartsDriver.HostStationNumber = Convert.ToInt32(hostStationIONumber);
                                break;
                            case "signals":

                                string signalId;
                                // シグナルシーケンシャルID
                                if (talsaroXmlNodeReader.AttributeCount > 0)
                                {
                                    // The sequence attribute is optional, as in the PC reader.
                                    signalId = talsaroXmlNodeReader.GetAttribute(0);
                                    driverConfig.SequentialSignalId = Convert.ToInt32(signalId);
                                }

                                // シグナル配下のタグ情報読み込み
                                this.ReadDriverSignalDefine(driverConfig);
                                break;

                            case "alarms":
                                // アラーム読み込み
                                this.ReadDriverAlarmDefine(driverConfig);
                                break;

                            case "groups":
                                // グループシーケンシャルID
                                string groupId = talsaroXmlNodeReader.GetAttribute(0);
                                driverConfig.SequentialGroupId = Convert.ToInt32(groupId);

                                // グループ配下のタグ情報読み込み
                                this.ReadDriverGroupDefine(driverConfig);
                                break;

                            case "monitors":
                                // モニターシーケンシャルID
                                string monitorId = talsaroXmlNodeReader.GetAttribute(0);
                                driverConfig.SequentialMonitorId = Convert.ToInt32(monitorId);

                                // モニター配下のタグ情報読み込み
                                this.ReadDriverMonitorDefine(driverConfig);
                                break;

                            case "tables":
                                // データベーステーブルシーケンシャルID
                                string dbeId = talsaroXmlNodeReader.GetAttribute(0);
                                driverConfig.SequentialDatabaseId = Convert.ToInt32(dbeId);

                                // テーブル配下のタグ情報読み込み
                                this.ReadDriverDatabaseDefine(driverConfig);
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("driver"))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;

        }

        /// <summary>
        /// OPCドライバ定義読み込み
        /// </summary>
        /// <param name="driverConfig"></param>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadOpcDefine(DriverConfig driverConfig)
        {
            bool result = false;
            // Both OPC_DA and OPC_UA drivers arrive here as OpcDriverConfig. The DriverType
            // already set by the caller picks which opc layout is read.
            OpcDriverConfig opcDriver = (OpcDriverConfig)driverConfig;

            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        switch (talsaroXmlNodeReader.LocalName)
                        {
                            // 接続先ホスト
                            case "driver_host":
                                opcDriver.DriverHost = talsaroXmlNodeReader.ReadString();
                                break;

                            // 接続先ポート
                            case "driver_port":
                                string driverPort = talsaroXmlNodeReader.ReadString();
                                opcDriver.DriverPort = Convert.ToInt32(driverPort);
                                break;

                            // コメント
                            case "comment":
                                opcDriver.Comment = talsaroXmlNodeReader.ReadString();
                                opcDriver.Comment = this.ReplaceControlCode(opcDriver.Comment);
                                break;

                            // OPCパラメータ
                            case "opc":
                                // For DA, progid and delim come from attributes of opc, and the
                                // host and client name from child elements. GetAttribute returns
                                // null for a missing attribute, and that null is stored as it is.
                                if (driverConfig.DriverType == Define.PLC_DRIVER_TYPE.OPC_DA)
                                {
                                    opcDriver.OpcProgid = talsaroXmlNodeReader.GetAttribute("progid");
                                    opcDriver.OpcTagDelim = talsaroXmlNodeReader.GetAttribute("delim");
                                    // This inner loop consumes opc's children up to the closing
                                    // opc tag, so the outer loop never sees opc_host or
                                    // client_name. Any other child element is skipped.
                                    while (talsaroXmlNodeReader.Read())
                                    {
                                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                                        {
                                            if (talsaroXmlNodeReader.LocalName.Equals("opc"))
                                            {
                                                break;
                                            }
                                        }
                                        else if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                                        {
                                            if (talsaroXmlNodeReader.LocalName.Equals("opc_host"))
                                            {
                                                opcDriver.OpcHost = talsaroXmlNodeReader.ReadString();
                                            }
                                            if (talsaroXmlNodeReader.LocalName.Equals("client_name"))
                                            {
                                                opcDriver.OpcClientName = talsaroXmlNodeReader.ReadString();
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // For UA, the endpoint, security mode and security policy come
                                    // from attributes. int.Parse throws on a missing or
                                    // non-numeric securityMode or securityPolicy, which ends the
                                    // driver read with false.
                                    opcDriver.OpcUaEndpoint = talsaroXmlNodeReader.GetAttribute("endpointURL");
                                    opcDriver.OpcUaSecurityMode = int.Parse(talsaroXmlNodeReader.GetAttribute("securityMode"));
                                    opcDriver.OpcUaSecurityPolicy = int.Parse(talsaroXmlNodeReader.GetAttribute("securityPolicy"));
                                    opcDriver.OpcTagDelim = talsaroXmlNodeReader.GetAttribute("delim");
                                    while (talsaroXmlNodeReader.Read())
                                    {
                                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                                        {
                                            if (talsaroXmlNodeReader.LocalName.Equals("opc"))
                                            {
                                                break;
                                            }
                                        }
                                        else if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                                        {
                                            if (talsaroXmlNodeReader.LocalName.Equals("is_anonymous"))
                                            {
                                                // bool.Parse accepts only "true" or "false" in any
                                                // letter case. A value such as "1" throws
                                                // FormatException and ends the driver read.
                                                opcDriver.OpcUaIsAnonymous = bool.Parse(talsaroXmlNodeReader.ReadString());
                                            }
                                            if (talsaroXmlNodeReader.LocalName.Equals("user_name"))
                                            {
                                                // The user name and password are taken as the
                                                // element text, without control-character
                                                // replacement.
                                                opcDriver.OpcUaUserName = talsaroXmlNodeReader.ReadString();
                                            }
                                            if (talsaroXmlNodeReader.LocalName.Equals("password"))
                                            {
                                                opcDriver.OpcUaPassword = talsaroXmlNodeReader.ReadString();
                                            }
                                        }
                                    }
                                }
                                break;
                            case "signals":
                                string signalId;
                                // シグナルシーケンシャルID
                                if (talsaroXmlNodeReader.AttributeCount > 0)
                                {
                                    signalId = talsaroXmlNodeReader.GetAttribute(0);
                                    driverConfig.SequentialSignalId = Convert.ToInt32(signalId);
                                }

                                // シグナル配下のタグ情報読み込み
                                this.ReadDriverSignalDefine(opcDriver);
                                break;

                            case "alarms":
                                // アラーム読み込み
                                this.ReadDriverAlarmDefine(opcDriver);
                                break;

                            case "groups":
                                // グループシーケンシャルID
                                string groupId = talsaroXmlNodeReader.GetAttribute(0);
                                driverConfig.SequentialGroupId = Convert.ToInt32(groupId);

                                // グループ配下のタグ情報読み込み
                                this.ReadDriverGroupDefine(opcDriver);
                                break;

                            // Import paths are read only for OPC drivers. ReadImportDefine passes
                            // each name to the driver in file order.
                            case "imports":
                                // インポートパス
                                this.ReadImportDefine(opcDriver);
                                break;

                            case "monitors":
                                // モニターシーケンシャルID
                                string monitorId = talsaroXmlNodeReader.GetAttribute(0);
                                driverConfig.SequentialMonitorId = Convert.ToInt32(monitorId);

                                // モニター配下のタグ情報読み込み
                                this.ReadDriverMonitorDefine(opcDriver);
                                break;

                            case "tables":
                                // データベーステーブルシーケンシャルID
                                string dbeId = talsaroXmlNodeReader.GetAttribute(0);
                                driverConfig.SequentialDatabaseId = Convert.ToInt32(dbeId);

                                // テーブル配下のタグ情報読み込み
                                this.ReadDriverDatabaseDefine(opcDriver);
                                break;
                        }

                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("driver"))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// シグナル定義読み込み
        /// </summary>
        /// <param name="driverConfig">ドライバ設定</param>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadDriverSignalDefine(DriverConfig driverConfig)
        {
            // Becomes true at the closing signals tag. Each signal is added to the driver at its
            // own end tag, so signals read before a failure stay registered.
            bool result = false;
            // The signal being built between its start and end tags. The field cases assume that a
            // signal element has created it first.
            SignalConfig signalConfig = null;

            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        switch (talsaroXmlNodeReader.LocalName)
                        {
                            // The signal id is attribute 0 by position. A missing or non-numeric
                            // id throws and ends the signals read with false.
                            case "signal":
                                // シグナルインスタンス
                                string id = talsaroXmlNodeReader.GetAttribute(0);
                                signalConfig = new SignalConfig();

                                // シグナルID
                                signalConfig.SignalID = Convert.ToInt32(id);

                                // 親ノード
                                signalConfig.ParentDriverConfig = driverConfig;
                                break;

                            case "name":
                                // シグナル名
                                signalConfig.SignalName = talsaroXmlNodeReader.ReadString();
                                signalConfig.SignalName = this.ReplaceControlCode(signalConfig.SignalName);
                                break;

                            case "addr":
                                // 機器アドレス
                                signalConfig.DeviceAddress = talsaroXmlNodeReader.ReadString();
                                break;

                            case "datatype":
                                // データタイプ
                                string dataType = talsaroXmlNodeReader.ReadString();
                                // The data type must be an exact DATA_TYPE member name, and the
                                // original text is kept as well. Level and alarm conditions later
                                // check this type for BIT, BCD16 and BCD32.
                                signalConfig.DataType = (Define.DATA_TYPE)Enum.Parse(typeof(Define.DATA_TYPE), dataType);
                                signalConfig.DataTypeString = dataType;
                                break;

                            case "stringlen":
                                // 文字列長
                                var strStringLength = talsaroXmlNodeReader.ReadString();
                                // Empty optional fields are skipped so that the signal keeps its
                                // default. The same pattern applies to the minimum, maximum, flag,
                                // scale and PLC and engineering ranges below.
                                if (strStringLength == "")
                                {
                                    break;
                                }
                                signalConfig.StringLength = Convert.ToInt32(strStringLength);
                                break;

                            case "unit":
                                // 単位
                                signalConfig.Unit = talsaroXmlNodeReader.ReadString();
                                signalConfig.Unit = this.ReplaceControlCode(signalConfig.Unit);
                                break;

                            case "minimum":
                                // 設定領域MIN
                                var strDMinValue = talsaroXmlNodeReader.ReadString();
                                if (strDMinValue == "")
                                {
                                    break;
                                }
                                signalConfig.DMinValue = Convert.ToDouble(strDMinValue);
                                break;

                            case "maximum":
                                // 設定領域MAX
                                var strDMaxValue = talsaroXmlNodeReader.ReadString();
                                if (strDMaxValue == "")
                                {
                                    break;
                                }
                                signalConfig.DMaxValue = Convert.ToDouble(strDMaxValue);
                                break;

                            case "convert_flag":
                                // 工業単位の換算フラグ
                                var convertFlag = talsaroXmlNodeReader.ReadString();
                                if (convertFlag == "")
                                {
                                    break;
                                }
                                // convert_flag is parsed as a ConvetFlagType member name, spelled
                                // as the type declares it. An unknown name throws and ends the
                                // signals read.
                                signalConfig.ConvertFlag = (EngValueConvert.ConvetFlagType)Enum.Parse(typeof(EngValueConvert.ConvetFlagType), convertFlag);
                                break;

                            case "scale":
                                // スケーリング係数
                                var strScale = talsaroXmlNodeReader.ReadString();
                                if (strScale == "")
                                {
                                    break;
                                }
                                signalConfig.Scale = Convert.ToDouble(strScale);
                                // ScaleText is derived from the parsed scale by
                                // EngValueConvert.getScaleText, so it is set only when a scale
                                // element with a value is present.
                                signalConfig.ScaleText = EngValueConvert.getScaleText(signalConfig.Scale);
                                break;

                            case "plc_value_min":
                                // PLC値最小値
                                var strPlcValueMin = talsaroXmlNodeReader.ReadString();
                                if (strPlcValueMin == "")
                                {
                                    break;
                                }
                                signalConfig.PlcValueMin = Convert.ToDouble(strPlcValueMin);
                                break;

                            case "plc_value_max":
                                // PLC値最大値
                                var strPlcValueMax = talsaroXmlNodeReader.ReadString();
                                if (strPlcValueMax == "")
                                {
                                    break;
                                }
                                signalConfig.PlcValueMax = Convert.ToDouble(strPlcValueMax);
                                break;

                            case "eng_value_min":
                                // 工業単位値最小値
                                var strEngValueMin = talsaroXmlNodeReader.ReadString();
                                if (strEngValueMin == "")
                                {
                                    break;
                                }
                                signalConfig.EngValueMin = Convert.ToDouble(strEngValueMin);
                                break;

                            case "eng_value_max":
                                // 工業単位値最大値
                                var strEngValueMax = talsaroXmlNodeReader.ReadString();
                                if (strEngValueMax == "")
                                {
                                    break;
                                }
                                signalConfig.EngValueMax = Convert.ToDouble(strEngValueMax);
                                break;

                            case "tag_name":
                                // OPCタグ名
                                signalConfig.OpcTagName = talsaroXmlNodeReader.ReadString();
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("signals"))
                            {
                                result = true;
                                break;
                            }

                            if (talsaroXmlNodeReader.LocalName.Equals("signal"))
                            {
                                // Registering at the end tag means every field of the signal is
                                // already set when the driver receives it. Later groups and alarms
                                // can then find it through GetSignalConfig.
                                driverConfig.AddSignalList(signalConfig);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// アラーム定義読み込み
        /// </summary>
        /// <param name="driverConfig">ドライバ設定</param>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadDriverAlarmDefine(DriverConfig driverConfig)
        {
            bool result = false;
            // alarmConf is the alarm being built between its start and end tags. detectCond and
            // recoverCond serve the layout in which the alarm element carries a signal_id
            // attribute and its condition comes from detect_cond and recover_cond elements.
            AlarmConfig alarmConf = null;
            AlarmSignalCond detectCond = null;
            AlarmSignalCond recoverCond = null;

            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        string id, signalId, alarmWatchType, buf, unit, compId;
                        string localName = talsaroXmlNodeReader.LocalName;
                        // Nested sections such as detect_condition, plc_output and multi_graph are
                        // consumed by helpers, so their inner elements do not reach this switch.
                        switch (localName)
                        {
                            case "alarm":
                                // アラームインスタンス
                                alarmConf = new AlarmConfig();

                                // 親ノード
                                alarmConf.ParentDriverConfig = driverConfig;

                                // アラームID
                                id = talsaroXmlNodeReader.GetAttribute("id");
                                // Attributes are read by name here rather than by position, so
                                // their order in the file does not matter.
                                alarmConf.AlarmID = Convert.ToInt32(id);

                                // シグナルID
                                signalId = talsaroXmlNodeReader.GetAttribute("signal_id");
                                // A detect condition object is prepared only when signal_id is
                                // present and non-empty. The detect_cond, detect_condval and
                                // recover_cond cases below write into it.
                                if (!string.IsNullOrEmpty(signalId))
                                {
                                    detectCond = new AlarmSignalCond();
                                    detectCond.SignalId = Convert.ToInt32(signalId);
                                }

                                // アラーム条件の種類を取得
                                alarmWatchType = talsaroXmlNodeReader.GetAttribute("type");
                                if (!string.IsNullOrEmpty(alarmWatchType))
                                {
                                    // The type text is upper-cased before matching, so "timeout"
                                    // and "Timeout" both give TIMEOUT. A type that is present but
                                    // unknown leaves AlarmWatchType at whatever the new
                                    // AlarmConfig holds.
                                    if (Enum.IsDefined(typeof(AlarmInfo.ALARM_WATCH_TYPE), alarmWatchType.ToUpper()))
                                    {
                                        alarmConf.AlarmWatchType = (AlarmInfo.ALARM_WATCH_TYPE)Enum.Parse(typeof(AlarmInfo.ALARM_WATCH_TYPE), alarmWatchType.ToUpper());
                                    }
                                }
                                else
                                {
                                    // 属性情報なし 旧バージョン対応のためデフォルト値
                                    alarmConf.AlarmWatchType = AlarmInfo.ALARM_WATCH_TYPE.NORMAL;
                                }

                                // タイムアウトしきい値（待機時間）を取得
                                if (alarmConf.AlarmWatchType == AlarmInfo.ALARM_WATCH_TYPE.TIMEOUT)
                                {
                                    // Convert.ToInt32 returns 0 for a null string, so a TIMEOUT
                                    // alarm without watch_timeout gets a threshold of 0 rather
                                    // than an error.
                                    buf = talsaroXmlNodeReader.GetAttribute("watch_timeout");
                                    alarmConf.TimeOutValue = Convert.ToInt32(buf);
                                }
                                else if (alarmConf.AlarmWatchType == AlarmInfo.ALARM_WATCH_TYPE.GRAPH)
                                {
                                    // 比較先タグが入っている可能性がある情報を取得しておく
                                    compId = talsaroXmlNodeReader.GetAttribute("compare_signal_id");
                                    // compare_signal_id is read the same way, so a missing
                                    // attribute gives 0. The base graph name may be null.
                                    alarmConf.CompareId = Convert.ToInt32(compId);

                                    // ベースグラフ名を読み込む
                                    alarmConf.BaseGraphName = talsaroXmlNodeReader.GetAttribute("base_graph");
                                }
                                break;

                            // band_info describes the base graph of a GRAPH alarm. A band_info
                            // before any alarm element has no alarmConf to attach to, and the
                            // resulting exception ends the alarms read with false.
                            case "band_info":
                                // バンド情報設定
                                alarmConf.BaseGraphInfo = new BaseGraphInfo();

                                // グループ名
                                alarmConf.BaseGraphInfo.GroupName = talsaroXmlNodeReader.GetAttribute("group_name");

                                // プロジェクト名
                                alarmConf.BaseGraphInfo.ProjectName = talsaroXmlNodeReader.GetAttribute("project_name");

                                // ドライバコメント
                                alarmConf.BaseGraphInfo.DriverComment = talsaroXmlNodeReader.GetAttribute("driver_comment");

                                // 周期
                                var cyc = talsaroXmlNodeReader.GetAttribute("cycle");
                                alarmConf.BaseGraphInfo.Cycle = Convert.ToInt32(cyc);

                                // シグナル名
                                alarmConf.BaseGraphInfo.SignalName = talsaroXmlNodeReader.GetAttribute("signal_name");

                                // データタイプ
                                unit = talsaroXmlNodeReader.GetAttribute("signal_data_type");
                                alarmConf.BaseGraphInfo.DataType = Convert.ToInt32(unit);

                                // 開始条件設定
                                alarmConf.BaseGraphInfo.StartTrigger.Signal = talsaroXmlNodeReader.GetAttribute("start_trigger_signal");
                                alarmConf.BaseGraphInfo.StartTrigger.Cond = talsaroXmlNodeReader.GetAttribute("start_trigger_cond");
                                alarmConf.BaseGraphInfo.StartTrigger.Val = talsaroXmlNodeReader.GetAttribute("start_trigger_val");

                                // グラフ計算の基準点
                                var basePoint = talsaroXmlNodeReader.GetAttribute("base_data");
                                // base_data is the only numeric attribute here with an explicit
                                // null check. When it is absent, BaseData keeps its existing value
                                // instead of becoming 0.
                                if (basePoint != null)
                                {
                                    alarmConf.BaseGraphInfo.BaseData = Convert.ToInt32(basePoint);
                                }

                                // コメント
                                alarmConf.BaseGraphInfo.Comment = talsaroXmlNodeReader.GetAttribute("comment");

                                // 正常範囲
                                unit = talsaroXmlNodeReader.GetAttribute("normal_range_min");
                                alarmConf.BaseGraphInfo.RangeMin = Convert.ToDouble(unit);
                                unit = talsaroXmlNodeReader.GetAttribute("normal_range_max");
                                alarmConf.BaseGraphInfo.RangeMax = Convert.ToDouble(unit);

                                // 移動平均
                                var moveAve = talsaroXmlNodeReader.GetAttribute("moving_average");
                                alarmConf.BaseGraphInfo.Average = Convert.ToInt32(moveAve);

                                // 監視閾値
                                var toleranceLevel = talsaroXmlNodeReader.GetAttribute("tolerrance_level");
                                // The attribute is spelled tolerrance_level in the file format,
                                // and this name has to match it exactly to be found.
                                alarmConf.BaseGraphInfo.TolerranceLevel = Convert.ToInt32(toleranceLevel);

                                // ベースグラフの色
                                var baseGraphColorNum = talsaroXmlNodeReader.GetAttribute("base_graph_color");
                                alarmConf.BaseGraphInfo.BaseColorNum = Convert.ToInt32(baseGraphColorNum);

                                // ベースグラフの線の種類
                                var baseGraphStyle = talsaroXmlNodeReader.GetAttribute("base_graph_style");
                                alarmConf.BaseGraphInfo.BaseGraphStyle = Convert.ToInt32(baseGraphStyle);

                                // 上側管理限界
                                unit = talsaroXmlNodeReader.GetAttribute("upper_limit");
                                alarmConf.BaseGraphInfo.UpperLimit = Convert.ToDouble(unit);
                                // 下側管理限界
                                unit = talsaroXmlNodeReader.GetAttribute("lower_limit");
                                // ReadGraphData, called next, reads its plot_real and plot_data
                                // attributes from this same band_info element, since GetAttribute
                                // does not move the reader.
                                alarmConf.BaseGraphInfo.LowerLimit = Convert.ToDouble(unit);

                                // 過去波形データ取得
                                alarmConf.BaseGraphInfo.GraphData = ReadGraphData();
                                break;

                            case "detect_condition":
                                // The layout with nested conditions: ReadAlarmCond reads every
                                // signal_condition up to the matching closing tag and registers
                                // each one through AddAlarmCond.
                                this.ReadAlarmCond(alarmConf, Define.SAVE_COND_SIGNAL_TYPE.ALARM_DETECT, driverConfig);
                                break;

                            case "recover_condition":
                                this.ReadAlarmCond(alarmConf, Define.SAVE_COND_SIGNAL_TYPE.ALARM_RECOVER, driverConfig);

                                break;

                            case "detect_cond":
                                string dCond = talsaroXmlNodeReader.ReadString();
                                // detectCond exists only if the alarm element had a signal_id
                                // attribute. The operator text is stored as given, and
                                // AddAlarmCond converts it later for BIT signals.
                                detectCond.Operator = dCond;
                                break;

                            case "detect_condval":
                                string dVal = talsaroXmlNodeReader.ReadString();
                                // The value is kept in three forms: "12.7" gives FVal 12.7f, LVal
                                // 12 because the cast truncates toward zero, and DVal 12.7.
                                detectCond.FVal = (Single)Convert.ToDouble(dVal);
                                detectCond.LVal = (Int64)Convert.ToDouble(dVal);
                                detectCond.DVal = Convert.ToDouble(dVal);

                                // The condition is registered when its value arrives, so
                                // detect_cond has to come before detect_condval for its operator
                                // to be included.
                                AddAlarmCond(alarmConf, detectCond, Define.SAVE_COND_SIGNAL_TYPE.ALARM_DETECT, driverConfig);
                                break;

                            case "recover_cond":
                                string rCond = talsaroXmlNodeReader.ReadString();
                                // The recovery condition watches the same signal as the detect
                                // condition, so the detect data has to be read before
                                // recover_cond.
                                recoverCond = new AlarmSignalCond();
                                recoverCond.SignalId = detectCond.SignalId;
                                recoverCond.Operator = rCond;
                                break;

                            case "recover_condval":
                                string rVal = talsaroXmlNodeReader.ReadString();
                                recoverCond.FVal = (Single)Convert.ToDouble(rVal);
                                recoverCond.LVal = (Int64)Convert.ToDouble(rVal);
                                recoverCond.DVal = Convert.ToDouble(rVal);

                                // Registered the same way as the detect condition, under the
                                // ALARM_RECOVER type.
                                AddAlarmCond(alarmConf, recoverCond, Define.SAVE_COND_SIGNAL_TYPE.ALARM_RECOVER, driverConfig);
                                break;

                            case "message":
                                alarmConf.Message = talsaroXmlNodeReader.ReadString();
                                alarmConf.Message = this.ReplaceControlCode(alarmConf.Message);
                                break;

                            case "level":
                                string level = talsaroXmlNodeReader.ReadString();
                                // 書き込みは Event / Heavy / Light (HEAVY_ALARM / LIGHT_ALARM)
                                alarmConf.AlarmLevel = (Define.ALARM_LEVEL)Enum.Parse(typeof(Define.ALARM_LEVEL), level.ToUpper() == "EVENT" ? "EVENT" : level.ToUpper() + "_ALARM");
                                break;

                            case "plc_output":
                                // The plc_output, mail_send and multi_graph helpers have no catch
                                // of their own. Their exceptions end this alarms read through the
                                // catch below.
                                this.ReadAlarmPlcOutput(alarmConf);
                                break;

                            case "mail_send":
                                this.ReadAlarmMailSend(alarmConf);
                                break;

                            case "multi_graph":
                                this.ReadMultiGraph(alarmConf);
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("alarms"))
                            {
                                result = true;
                                break;
                            }

                            if (talsaroXmlNodeReader.LocalName.Equals("alarm"))
                            {
                                // An alarm is added at its end tag, once all its children,
                                // conditions and graph data included, are set.
                                driverConfig.AddAlarmList(alarmConf);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// グループ定義読み込み
        /// </summary>
        /// <param name="driverConfig">ドライバ設定</param>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadDriverGroupDefine(DriverConfig driverConfig)
        {
            bool result = false;
            GroupConfig groupConf = null;
            // After save_condition_signal, cond is reused by the operator and value cases. It then
            // refers to the condition stored in groupConf.SaveCondition.
            AbsSaveSignalCond cond = null;

            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        string id, buf;
                        string signalId;
                        string localName = talsaroXmlNodeReader.LocalName;
                        switch (localName)
                        {
                            case "group":
                                // グループインスタンス
                                id = talsaroXmlNodeReader.GetAttribute(0);
                                // Attribute 0 is the group id and attribute 1 the effective flag.
                                // Index is taken from GroupList.Count before the group is added at
                                // its end tag, so groups are numbered 0, 1, 2 in file order.
                                groupConf = new GroupConfig();

                                // INDEX値
                                groupConf.Index = driverConfig.GroupList.Count;

                                // グループID
                                groupConf.GroupID = Convert.ToInt32(id);

                                // 親ノード
                                groupConf.ParentDriverConfig = driverConfig;

                                // 有効可能グループ
                                buf = talsaroXmlNodeReader.GetAttribute(1);
                                // Only the text "1" marks the group effective. A missing attribute
                                // 1 makes GetAttribute throw, which ends the groups read.
                                if (buf.Equals("1"))
                                {
                                    groupConf.IsEffectiveGroup = true;
                                }
                                else
                                {
                                    groupConf.IsEffectiveGroup = false;
                                }
                                break;

                            case "name":
                                // グループ名
                                groupConf.GroupName = talsaroXmlNodeReader.ReadString();
                                groupConf.GroupName = this.ReplaceControlCode(groupConf.GroupName);
                                break;

                            case "sampling_cycle":
                                // サンプリング周期
                                var sampleCycle = talsaroXmlNodeReader.ReadString();
                                // The cycle and save-time fields are required numbers. An empty
                                // value throws and ends the groups read with false.
                                groupConf.SamplingCycle = Convert.ToInt32(sampleCycle);
                                break;

                            case "graph_refresh_cycle":
                                // グラフ更新周期
                                var graphRefreshCycle = talsaroXmlNodeReader.ReadString();
                                groupConf.GraphRefreshCycle = Convert.ToInt32(graphRefreshCycle);
                                break;

                            case "pre_save":
                                // 前保存時間
                                var preSave = talsaroXmlNodeReader.ReadString();
                                groupConf.PreSaveTime = Convert.ToInt32(preSave);
                                break;

                            case "post_save":
                                // 後保存時間
                                var postSave = talsaroXmlNodeReader.ReadString();
                                groupConf.PostSaveTime = Convert.ToInt32(postSave);
                                break;

                            case "save_always":
                                // 常時履歴保存
                                string save;
                                // save_always is accepted either as an attribute on the element or
                                // as its text, and both give the same result. Only "1" means
                                // always save.
                                if (talsaroXmlNodeReader.AttributeCount > 0)
                                {
                                    save = talsaroXmlNodeReader.GetAttribute(0);
                                }
                                else
                                {
                                    save = talsaroXmlNodeReader.ReadString();
                                }
                                groupConf.IsSaveAlways = save.Equals("1") ? true : false;
                                break;

                            case "delete_file":
                                // 自動削除
                                string flag;
                                if (talsaroXmlNodeReader.AttributeCount > 0)
                                {
                                    flag = talsaroXmlNodeReader.GetAttribute(0);
                                }
                                else
                                {
                                    flag = talsaroXmlNodeReader.ReadString();
                                }

                                // Both "1" and "auto" enable automatic deletion. Any other text
                                // disables it.
                                if (flag.Equals("1") || flag.Equals("auto"))
                                {
                                    groupConf.IsAutoDelete = true;
                                }
                                else
                                {
                                    groupConf.IsAutoDelete = false;
                                }
                                break;

                            // This layout has one level condition per group. The signal id comes
                            // from the element text, and empty text leaves SignalId at its
                            // default. A new LevelTriggerCond replaces any earlier save condition.
                            case "save_condition_signal":
                                // レベルトリガ条件設定（バージョン2.1以前）
                                cond = new LevelSignalCond();

                                // トリガーシグナルID
                                id = talsaroXmlNodeReader.ReadString();
                                if (!id.Equals(""))
                                {
                                    cond.SignalId = Convert.ToInt32(id);
                                }

                                // 旧バージョンなのでレベルトリガ
                                groupConf.SaveCondition = new LevelTriggerCond();

                                groupConf.SaveCondition.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.LEVEL, cond);
                                // SignalTotalSize is added to, not assigned. A group that has both
                                // this element and save_conditions therefore accumulates both
                                // sizes.
                                groupConf.SignalTotalSize += groupConf.SaveCondition.GetSignalTotalSize(groupConf);
                                break;

                            // The operator and value elements look up the first LEVEL condition,
                            // so they take effect only after save_condition_signal has created it.
                            // A null lookup or empty text leaves the condition unchanged.
                            case "save_condition":
                                // レベルトリガ条件演算子(バージョン2.1以前)
                                cond = groupConf.SaveCondition.GetSignalCond(Define.SAVE_COND_SIGNAL_TYPE.LEVEL, 0);
                                if (cond == null)
                                {
                                    break;
                                }
                                buf = talsaroXmlNodeReader.ReadString();
                                if (buf.Equals(""))
                                {
                                    break;
                                }
                                cond.Operator = buf;
                                break;

                            case "save_condition_val":
                                // レベルトリガ条件値(バージョン2.1以前)
                                cond = groupConf.SaveCondition.GetSignalCond(Define.SAVE_COND_SIGNAL_TYPE.LEVEL, 0);
                                if (cond == null)
                                {
                                    break;
                                }
                                buf = talsaroXmlNodeReader.ReadString();
                                if (buf.Equals(""))
                                {
                                    break;
                                }

                                // シグナル設定を取得
                                SignalConfig config = driverConfig.GetSignalConfig(cond.SignalId);
                                // The signal lookup here only decides whether to store the value:
                                // an unknown signal leaves the condition's values untouched.
                                // Unlike ReadLevelTriggerCond, no BCD or BIT conversion is
                                // applied.
                                if (config == null) break;
                                
                                cond.FVal = (Single)Convert.ToDouble(buf);
                                cond.LVal = (Int64)Convert.ToDouble(buf);
                                cond.DVal = Convert.ToDouble(buf);
                                break;

                            case "save_conditions":
                                string type = talsaroXmlNodeReader.GetAttribute("type");
                                // Type "level" builds a fresh LevelTriggerCond and reads into it.
                                // Type "edge" lets ReadEdgeTriggerCond replace SaveCondition
                                // itself. Any other type leaves the previous save condition in
                                // place.
                                if (type == "level")
                                {
                                    // レベルトリガ設定
                                    groupConf.SaveCondition = new LevelTriggerCond();
                                    ReadLevelTriggerCond(groupConf.SaveCondition, driverConfig);
                                }
                                else if (type == "edge")
                                {
                                    // エッジトリガ設定
                                    this.ReadEdgeTriggerCond(groupConf);
                                }

                                // Runs after either reader, so SignalTotalSize includes the
                                // signals used by the newly read conditions.
                                groupConf.SignalTotalSize += groupConf.SaveCondition.GetSignalTotalSize(groupConf);
                                break;

                            case "lotnumber_signal":
                                // ロット番号記録シグナル
                                buf = talsaroXmlNodeReader.ReadString();
                                if (buf.Equals(""))
                                {
                                    break;
                                }
                                // The lot number and lot type signals are optional. An empty
                                // element leaves the id unset.
                                groupConf.LotNumberSignalId = Convert.ToInt32(buf);
                                break;

                            case "lottype_signal":
                                // ロット種別記録シグナル
                                buf = talsaroXmlNodeReader.ReadString();
                                if (buf.Equals(""))
                                {
                                    break;
                                }
                                groupConf.LotTypeSignalId = Convert.ToInt32(buf);
                                break;

                            case "auto_accumulate":
                                // 自動集計設定
                                var autoAccState = talsaroXmlNodeReader.ReadString();
                                // Only "1" turns on automatic accumulation.
                                groupConf.IsAutoAccumulate = autoAccState.Equals("1") ? true : false;
                                break;

                            case "signals":
                                // 収集シグナル情報設定
                                while (talsaroXmlNodeReader.Read())
                                {
                                    // This inner loop reads collect entries until the group's
                                    // closing signals tag, so that end tag never reaches the outer
                                    // loop.
                                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                                    {
                                        if (talsaroXmlNodeReader.LocalName.Equals("collect"))
                                        {
                                            // Attribute 0 is the collect id and attribute 1 the
                                            // signal id, and both must be numeric.
                                            id = talsaroXmlNodeReader.GetAttribute(0);
                                            signalId = talsaroXmlNodeReader.GetAttribute(1);
                                            int collectSigId = Convert.ToInt32(id);
                                            int sigId = Convert.ToInt32(signalId);

                                            // 収集シグナル設定の値を取得
                                            SignalConfig sConfig = driverConfig.GetSignalConfig(sigId);
                                            // A collect entry whose signal id the driver does not
                                            // know yet is dropped silently. Signals therefore have
                                            // to be read before groups in the same driver.
                                            if (sConfig != null)
                                            {
                                                groupConf.AddGroupSignal(ref sConfig, collectSigId);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                                        {
                                            if (talsaroXmlNodeReader.LocalName.Equals("signals"))
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                                break;

                            //OPC用
                            case "opc_group":
                                //OPC収集開始フラグ
                                var activeColumn = talsaroXmlNodeReader.GetAttribute("active");
                                // The OPC attributes are all optional. active counts only when it
                                // is "1". An empty or missing update_rate, time_bias or dead_band
                                // leaves the group's existing value.
                                if (activeColumn != null && activeColumn.Equals("1"))
                                {
                                    groupConf.OpcActive = true;
                                }
                                else
                                {
                                    groupConf.OpcActive = false;
                                }

                                //OPC要求周期
                                var reqCycle = talsaroXmlNodeReader.GetAttribute("update_rate");
                                if (reqCycle != null)
                                {
                                    if (!reqCycle.Equals(""))
                                    {
                                        groupConf.OpcUpdateRate = Convert.ToInt32(reqCycle);
                                    }
                                }

                                //OPCタイムゾーン補正値
                                var timeBias = talsaroXmlNodeReader.GetAttribute("time_bias");
                                if (timeBias != null)
                                {
                                    if (!timeBias.Equals(""))
                                    {
                                        groupConf.OpcTimeBias = Convert.ToInt32(timeBias);
                                    }
                                }

                                //OPCデッドバンド
                                var deadBand = talsaroXmlNodeReader.GetAttribute("dead_band");
                                if (deadBand != null)
                                {
                                    if (!deadBand.Equals(""))
                                    {
                                        // Convert.ToSingle follows the current culture's decimal
                                        // separator.
                                        groupConf.OpcDeadBand = Convert.ToSingle(deadBand);
                                    }
                                }
                                break;

                            // カメラ設定を読み込む
                            case "camera_group_setting":
                                // The camera and auto CSV subsections are consumed by helpers. The
                                // camera helper stops at its own closing tag, and the CSV helper
                                // at the first end tag it reads.
                                this.ReadCameraGroupSetting(groupConf);
                                break;

                            // 自動CSV出力設定を読み込む
                            case "auto_csv":
                                this.ReadAutoCsvSetting(groupConf);
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("groups"))
                            {
                                result = true;
                                break;
                            }

                            if (talsaroXmlNodeReader.LocalName.Equals("group"))
                            {
                                // The group is appended at its end tag, after its save condition
                                // and signals are complete.
                                driverConfig.AddGroupList(groupConf);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// モニター定義読み込み
        /// </summary>
        /// <param name="driverConfig">ドライバ設定</param>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadDriverMonitorDefine(DriverConfig driverConfig)
        {
            bool result = false;
            MonitorConfig monitor = null;
            // Created up front, so camera fields that appear before any camera_setting element
            // write into this object instead of failing. Each camera_setting replaces it with a
            // new one.
            var monitorCamera = new MonitorCamera();

            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        switch (talsaroXmlNodeReader.LocalName)
                        {
                            // モニターインスタンス
                            case "monitor":
                                // Attribute 0 is the monitor id and attribute 1 the effective
                                // flag, where only "1" counts as effective. Index comes from
                                // MonitorList.Count before the monitor is added.
                                string id = talsaroXmlNodeReader.GetAttribute(0);
                                monitor = new MonitorConfig();

                                // INDEX値
                                monitor.Index = driverConfig.MonitorList.Count;

                                // モニターID
                                monitor.MonitorID = Convert.ToInt32(id);

                                // 親ノード
                                monitor.ParentDriverConfig = driverConfig;

                                // 有効可能モニター
                                string buf = talsaroXmlNodeReader.GetAttribute(1);
                                if (buf.Equals("1"))
                                {
                                    monitor.IsEffectiveMonitor = true;
                                }
                                else
                                {
                                    monitor.IsEffectiveMonitor = false;
                                }
                                break;

                            case "name":
                                // モニター名
                                monitor.MonitorName = talsaroXmlNodeReader.ReadString();
                                monitor.MonitorName = this.ReplaceControlCode(monitor.MonitorName);
                                break;

                            case "layout":
                                // レイアウト番号
                                var layout = talsaroXmlNodeReader.ReadString();
                                // The layout number has to be numeric, while switching_time below
                                // is kept as text.
                                monitor.MonitorLayout = Convert.ToInt32(layout);
                                break;

                            case "switching_time":
                                // 画面切り替え時間
                                monitor.SwitchingTime = talsaroXmlNodeReader.ReadString();
                                break;

                            case "camera_settings":
                                // Reads the children of camera_settings in a nested loop. A
                                // camera_setting element starts a new entry, and its end tag adds
                                // the entry to the monitor.
                                while (talsaroXmlNodeReader.Read())
                                {
                                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                                    {
                                        switch (talsaroXmlNodeReader.LocalName)
                                        {
                                            case "camera_setting":
                                                monitorCamera = new MonitorCamera();
                                                var cId = talsaroXmlNodeReader.GetAttribute(0);
                                                // The camera entry id is attribute 0 and must be
                                                // numeric.
                                                monitorCamera.Id = Convert.ToInt32(cId);
                                                break;
                                            case "group_id":
                                                var gId = talsaroXmlNodeReader.ReadString();
                                                monitorCamera.GroupId = Convert.ToInt32(gId);
                                                break;
                                            case "type":
                                                var type = talsaroXmlNodeReader.ReadString();
                                                // Type 0 selects CAMERA and any other number SIGNAL.
                                                // A non-numeric type throws and ends the monitors
                                                // read.
                                                if (Convert.ToInt32(type) == 0)
                                                {
                                                    monitorCamera.Type = Define.SpecifyType.CAMERA;
                                                }
                                                else
                                                {
                                                    monitorCamera.Type = Define.SpecifyType.SIGNAL;
                                                }
                                                break;
                                            case "camera_id":
                                                monitorCamera.StrCameraId = null;
                                                monitorCamera.StrCameraId = talsaroXmlNodeReader.ReadString();
                                                break;
                                            // The element is spelled siganal_id in the file
                                            // format, and the case label has to match it exactly.
                                            case "siganal_id":
                                                monitorCamera.StrSignalId = null;
                                                monitorCamera.StrSignalId = talsaroXmlNodeReader.ReadString();
                                                break;
                                            case "alarm_id":
                                                monitorCamera.StrAlarmId = talsaroXmlNodeReader.ReadString();
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        // A closing blink tag is ignored, and a closing
                                        // camera_setting tag adds the entry. Any other end tag
                                        // seen here ends the nested loop, normally the closing
                                        // camera_settings tag. Children read with ReadString do
                                        // not produce end tags for this check.
                                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement && !talsaroXmlNodeReader.LocalName.Equals("blink"))
                                        {
                                            if (talsaroXmlNodeReader.LocalName.Equals("camera_setting"))
                                            {
                                                monitor.AddMonitorCamera(monitorCamera);
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("monitors"))
                            {
                                result = true;
                                break;
                            }

                            if (talsaroXmlNodeReader.LocalName.Equals("monitor"))
                            {
                                // The monitor is added at its end tag with all its camera entries
                                // attached.
                                driverConfig.AddMonitorList(monitor);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// データベーステーブル定義読み込み
        /// </summary>
        /// <param name="driverConfig">ドライバ設定</param>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadDriverDatabaseDefine(DriverConfig driverConfig)
        {
            bool result = false;

            // Exactly one database config and one alarm database config are created per tables
            // element. Both are added at the closing tables tag, even when no table element
            // appears.
            DatabaseConfig dbConfig = new DatabaseConfig();
            dbConfig.ParentDriverConfig = driverConfig;

            //警報データベース
            AlarmDatabaseConfig ardbConfig = new AlarmDatabaseConfig();
            ardbConfig.ParentDriverConfig = driverConfig;

            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        string buf;
                        switch (talsaroXmlNodeReader.LocalName)
                        {
                            // db_setting needs no action of its own. Its children, such as product
                            // and host, reach this switch directly because no helper consumes
                            // them.
                            case "db_setting":
                                // GUIで1パターンしか設定できないのでデータベースインスタンスを1つで固定化
                                break;

                            case "product":
                                // プロダクト名
                                buf = talsaroXmlNodeReader.ReadString();
                                if ("" == buf)
                                {
                                    break;
                                }
                                // product and auth are optional numbers; an empty element leaves
                                // the default.
                                dbConfig.Product = Convert.ToInt32(buf);
                                break;

                            case "host":
                                // 接続ホスト名
                                dbConfig.Host = talsaroXmlNodeReader.ReadString();
                                break;

                            // Table children are consumed by ReadDriverDatabaseTableDefine, so a
                            // name element seen here belongs to the connection settings, not to a
                            // table.
                            case "name":
                                // データベース名
                                dbConfig.Name = talsaroXmlNodeReader.ReadString();
                                break;

                            case "user":
                                // ユーザ名
                                dbConfig.User = talsaroXmlNodeReader.ReadString();
                                break;

                            case "password":
                                // パスワード
                                dbConfig.Password = talsaroXmlNodeReader.ReadString();
                                break;

                            case "auth":
                                // 認証方式
                                buf = talsaroXmlNodeReader.ReadString();
                                if ("" == buf)
                                {
                                    break;
                                }
                                dbConfig.Auth = Convert.ToInt32(buf);
                                break;

                            // Each table is routed by its datatype attribute into either dbConfig
                            // or ardbConfig.
                            case "table":
                                // テーブル配下のタグ情報読み込み
                                this.ReadDriverDatabaseTableDefine(dbConfig, ardbConfig);
                                break;

                            default:
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("tables"))
                            {
                                //dbConfigのインスタンスをdriverConfigに加える
                                driverConfig.AddDatabaseConfig(dbConfig);

                                //dbConfigの内容をardbConfigにコピーしてドライバ設定に加える
                                ardbConfig.Product = dbConfig.Product;
                                // The alarm database uses the same connection settings as the data
                                // database. They are copied only at the closing tables tag, when
                                // all of them have been read.
                                ardbConfig.Host = dbConfig.Host;
                                ardbConfig.Name = dbConfig.Name;
                                ardbConfig.User = dbConfig.User;
                                ardbConfig.Password = dbConfig.Password;
                                ardbConfig.Auth = dbConfig.Auth;

                                driverConfig.AddAlarmDatabaseConfig(ardbConfig);
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error(ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// データベーステーブルの設定読み込み
        /// </summary>
        /// <param name="databaseConfig"></param>
        /// <param name="alarmDbConfig"></param>
        /// <returns></returns>
        private bool ReadDriverDatabaseTableDefine(DatabaseConfig databaseConfig, AlarmDatabaseConfig alarmDbConfig)
        {
            // Both table objects are created, but only the one that matches the table's datatype
            // is filled and added at the closing table tag.
            bool result = false;
            
            // データベース設定
            DatabaseTableConfig dbTableConfig = new DatabaseTableConfig();
            dbTableConfig.ParentDatabaseConfig = databaseConfig;

            //警報データベース
            AlarmDatabaseTableConfig ardbTableConfig = new AlarmDatabaseTableConfig();
            ardbTableConfig.ParentDatabaseConfig = alarmDbConfig;

            try
            {
                // Tableタグのパラーメタ
                string buf;

                // id
                buf = talsaroXmlNodeReader.GetAttribute("id");
                // Convert.ToInt32 returns 0 for a null string, so a table without an id gets id 0.
                int id = Convert.ToInt32(buf);

                // effect
                bool effect = false;
                buf = talsaroXmlNodeReader.GetAttribute("effect");
                // Only "1" makes the table effective; a missing attribute leaves it disabled.
                if (buf != null && "1" == buf)
                {
                    effect = true;
                }

                // テーブル種別（データ収集用テーブルかアラーム収集用テーブルか）
                // datatype 属性と datdatype 属性の両方を見る
                bool isAlarmTable = false;
                // datdatype is accepted as a fallback attribute name when datatype is absent. Only
                // the value "alarm" selects the alarm table; anything else, including no
                // attribute, gives a data table.
                buf = talsaroXmlNodeReader.GetAttribute("datatype");
                if (buf == null)
                {
                    buf = talsaroXmlNodeReader.GetAttribute("datdatype");
                }
                if ((null != buf) && ("alarm" == buf))
                {
                    // 属性値が "alarm" の場合はアラームデータ保存テーブルとして取り扱う
                    isAlarmTable = true;
                    ardbTableConfig.Id = id;
                    ardbTableConfig.IsEffective = effect;
                }
                else
                {
                    // "alarm" 以外の場合はアラーム用以外のテーブルとして取り扱う
                    dbTableConfig.Id = id;
                    dbTableConfig.IsEffective = effect;
                }

                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        // isAlarmTable is fixed from the table's attributes, so one of the two
                        // switches interprets every child element for the whole table.
                        if (!isAlarmTable)
                        {
                            // 収集対象データ保存用テーブル
                            switch (talsaroXmlNodeReader.LocalName)
                            {
                                case "name":
                                    // テーブル名
                                    dbTableConfig.Name = talsaroXmlNodeReader.ReadString();
                                    break;

                                case "save_method":
                                    // 収集時保存方法
                                    buf = talsaroXmlNodeReader.ReadString();
                                    if ("" == buf)
                                    {
                                        break;
                                    }
                                    // save_method, keep_days, thinning_interval and group_id are
                                    // optional numbers; empty text leaves the default.
                                    dbTableConfig.SaveMethod = Convert.ToInt32(buf);
                                    break;

                                case "keep_days":
                                    // 保存日数
                                    buf = talsaroXmlNodeReader.ReadString();
                                    if ("" == buf)
                                    {
                                        break;
                                    }
                                    dbTableConfig.KeepDays = Convert.ToInt32(buf);
                                    break;

                                case "thinning_interval":
                                    // 間引き収集時間
                                    buf = talsaroXmlNodeReader.ReadString();
                                    if ("" == buf)
                                    {
                                        break;
                                    }
                                    dbTableConfig.ThinningInterval = Convert.ToInt32(buf);
                                    break;

                                case "group_id":
                                    // グループID
                                    buf = talsaroXmlNodeReader.ReadString();
                                    if ("" == buf)
                                    {
                                        break;
                                    }
                                    dbTableConfig.GroupId = Convert.ToInt32(buf);
                                    break;

                                case "table_name":
                                    // テーブル名
                                    dbTableConfig.TableName = talsaroXmlNodeReader.ReadString();
                                    break;

                                case "collect_time":
                                    // 収集時間
                                    DatabaseTableConfig.COLLECT_INFO information;

                                    // collect_time and the four fields after it share one layout:
                                    // attribute 0 is the enable flag, true only for "1", and
                                    // attribute 1 is the database field name. A missing attribute
                                    // 0 makes GetAttribute throw, which ends the table read.
                                    buf = talsaroXmlNodeReader.GetAttribute(0);
                                    // Both fields of the struct local are assigned before it is
                                    // copied into the table config, as C# definite assignment
                                    // requires.
                                    information.effect = buf.Equals("1") ? true : false;

                                    information.fieldName = talsaroXmlNodeReader.GetAttribute(1);

                                    dbTableConfig.CollectTime = information;
                                    break;

                                case "sequence_no":
                                    // シーケンス番号
                                    DatabaseTableConfig.COLLECT_INFO seq;

                                    buf = talsaroXmlNodeReader.GetAttribute(0);
                                    seq.effect = buf.Equals("1") ? true : false;

                                    seq.fieldName = talsaroXmlNodeReader.GetAttribute(1);

                                    dbTableConfig.SequenceNo = seq;
                                    break;

                                case "error_code":
                                    // エラーコード
                                    DatabaseTableConfig.COLLECT_INFO err;

                                    buf = talsaroXmlNodeReader.GetAttribute(0);
                                    err.effect = buf.Equals("1") ? true : false;

                                    err.fieldName = talsaroXmlNodeReader.GetAttribute(1);

                                    dbTableConfig.ErrorCode = err;
                                    break;

                                case "lot_no":
                                    // ロット番号
                                    DatabaseTableConfig.COLLECT_INFO lot;

                                    buf = talsaroXmlNodeReader.GetAttribute(0);
                                    lot.effect = buf.Equals("1") ? true : false;

                                    lot.fieldName = talsaroXmlNodeReader.GetAttribute(1);

                                    dbTableConfig.LotNo = lot;
                                    break;

                                case "lot_type":
                                    // ロット種別
                                    DatabaseTableConfig.COLLECT_INFO type;

                                    buf = talsaroXmlNodeReader.GetAttribute(0);
                                    type.effect = buf.Equals("1") ? true : false;

                                    type.fieldName = talsaroXmlNodeReader.GetAttribute(1);

                                    dbTableConfig.LotType = type;
                                    break;

                                case "signal_info":
                                    // テーブルに登録するシグナルの情報

                                    while (talsaroXmlNodeReader.Read())
                                    {
                                        // Reads collect_signal entries until the closing
                                        // signal_info tag. Each entry gives the signal id, enable
                                        // flag and field name as attributes 0, 1 and 2.
                                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                                        {
                                            if (talsaroXmlNodeReader.LocalName.Equals("collect_signal"))
                                            {
                                                DatabaseTableConfig.SIGNAL_INFO signalInfo;

                                                buf = talsaroXmlNodeReader.GetAttribute(0);
                                                signalInfo.signalId = Convert.ToInt32(buf);

                                                buf = talsaroXmlNodeReader.GetAttribute(1);
                                                signalInfo.effect = buf.Equals("1") ? true : false;

                                                signalInfo.fieldName = talsaroXmlNodeReader.GetAttribute(2);

                                                // テーブルに登録するシグナルの情報を登録
                                                dbTableConfig.AddSignalInfo(signalInfo);
                                            }
                                        }
                                        else
                                        {
                                            if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                                            {
                                                if (talsaroXmlNodeReader.LocalName.Equals("signal_info"))
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    break;

                                case "create_sql":
                                    // テーブル作成SQL
                                    dbTableConfig.CreateSql = talsaroXmlNodeReader.ReadString();
                                    break;
                            }
                        }
                        else
                        {
                            // アラーム収集データ保存用テーブル
                            AlarmDatabaseTableConfig.ALARM_INFO alarmInfo;

                            switch (talsaroXmlNodeReader.LocalName)
                            {
                                case "name":
                                    // テーブル名
                                    talsaroXmlNodeReader.ReadString();
                                    // 設定に保存しない
                                    break;

                                case "keep_days":
                                    // 保存日数
                                    buf = talsaroXmlNodeReader.ReadString();
                                    if ("" == buf)
                                    {
                                        break;
                                    }
                                    ardbTableConfig.KeepDays = Convert.ToInt32(buf);
                                    break;

                                case "table_name":
                                    // テーブル名
                                    ardbTableConfig.TableName = talsaroXmlNodeReader.ReadString();
                                    break;

                                case "detect_id":
                                    // 発生番号
                                    buf = talsaroXmlNodeReader.GetAttribute("field_name");
                                    // When field_name is absent the field name becomes empty.
                                    // detect_id and collect_id are always marked effective,
                                    // whatever the file says.
                                    if (buf == null)
                                    {
                                        // 旧バージョンで作られた場合は field_name 属性がないため null になる
                                        buf = String.Empty;
                                    }
                                    alarmInfo.effect = true;
                                    alarmInfo.fieldName = buf;
                                    ardbTableConfig.DetectId = alarmInfo;
                                    break;

                                case "collect_id":
                                    // 回復番号
                                    buf = talsaroXmlNodeReader.GetAttribute("field_name");
                                    if (buf == null)
                                    {
                                        // 旧バージョンで作られた場合は field_name 属性がないため null になる
                                        buf = String.Empty;
                                    }
                                    alarmInfo.effect = true;
                                    alarmInfo.fieldName = buf;
                                    ardbTableConfig.CollectId = alarmInfo;
                                    break;

                                case "group_id":
                                    // グループID
                                    buf = talsaroXmlNodeReader.GetAttribute("effect");
                                    // For the remaining alarm fields the effect flag is true only
                                    // when effect is "1", and a missing field_name becomes an
                                    // empty string.
                                    alarmInfo.effect = (buf != null) && ("1" == buf) ? true : false;
                                    buf = talsaroXmlNodeReader.GetAttribute("field_name");
                                    alarmInfo.fieldName = (buf != null) ? buf : String.Empty;
                                    ardbTableConfig.GroupId = alarmInfo;
                                    break;

                                case "collect_name":
                                    // グループ名
                                    buf = talsaroXmlNodeReader.GetAttribute("effect");
                                    alarmInfo.effect = (buf != null) && ("1" == buf) ? true : false;
                                    buf = talsaroXmlNodeReader.GetAttribute("field_name");
                                    alarmInfo.fieldName = (buf != null) ? buf : String.Empty;
                                    ardbTableConfig.CollectName = alarmInfo;
                                    break;

                                case "group_name":
                                    // プロジェクト名
                                    buf = talsaroXmlNodeReader.GetAttribute("effect");
                                    alarmInfo.effect = (buf != null) && ("1" == buf) ? true : false;
                                    buf = talsaroXmlNodeReader.GetAttribute("field_name");
                                    alarmInfo.fieldName = (buf != null) ? buf : String.Empty;
                                    ardbTableConfig.GroupName = alarmInfo;
                                    break;

                                case "level":
                                    // レベル
                                    buf = talsaroXmlNodeReader.GetAttribute("effect");
                                    alarmInfo.effect = (buf != null) && ("1" == buf) ? true : false;
                                    buf = talsaroXmlNodeReader.GetAttribute("field_name");
                                    alarmInfo.fieldName = (buf != null) ? buf : String.Empty;
                                    ardbTableConfig.Level = alarmInfo;
                                    break;

                                case "detect_time":
                                    // 発生日時
                                    buf = talsaroXmlNodeReader.GetAttribute("effect");
                                    alarmInfo.effect = (buf != null) && ("1" == buf) ? true : false;
                                    buf = talsaroXmlNodeReader.GetAttribute("field_name");
                                    alarmInfo.fieldName = (buf != null) ? buf : String.Empty;
                                    ardbTableConfig.DetectTime = alarmInfo;
                                    break;

                                case "recover_time":
                                    // 回復日時
                                    buf = talsaroXmlNodeReader.GetAttribute("effect");
                                    alarmInfo.effect = (buf != null) && ("1" == buf) ? true : false;
                                    buf = talsaroXmlNodeReader.GetAttribute("field_name");
                                    alarmInfo.fieldName = (buf != null) ? buf : String.Empty;
                                    ardbTableConfig.RecoverTime = alarmInfo;
                                    break;

                                case "confirm_time":
                                    // 確認日時
                                    buf = talsaroXmlNodeReader.GetAttribute("effect");
                                    alarmInfo.effect = (buf != null) && ("1" == buf) ? true : false;
                                    buf = talsaroXmlNodeReader.GetAttribute("field_name");
                                    alarmInfo.fieldName = (buf != null) ? buf : String.Empty;
                                    ardbTableConfig.ConfirmTime = alarmInfo;
                                    break;

                                case "message":
                                    // メッセージ
                                    buf = talsaroXmlNodeReader.GetAttribute("effect");
                                    alarmInfo.effect = (buf != null) && ("1" == buf) ? true : false;
                                    buf = talsaroXmlNodeReader.GetAttribute("field_name");
                                    alarmInfo.fieldName = (buf != null) ? buf : String.Empty;
                                    ardbTableConfig.Message = alarmInfo;
                                    break;

                                case "create_sql":
                                    // テーブル作成SQL
                                    ardbTableConfig.CreateSql = talsaroXmlNodeReader.ReadString();
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Element でない場合、かつ EndElement で table の場合、テーブルタグが終わった
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            // The finished table goes to exactly one parent, chosen by
                            // isAlarmTable. result becomes true only if this end tag is reached.
                            if (talsaroXmlNodeReader.LocalName.Equals("table"))
                            {
                                result = true;
                                if (isAlarmTable == false)
                                {
                                    // 通常テーブルの場合
                                    databaseConfig.AddDatabaseTableConfig(dbTableConfig);
                                }
                                else 
                                {
                                    // アラーム用テーブルの場合
                                    alarmDbConfig.AddDatabaseTableConfig(ardbTableConfig);
                                }
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// インポート定義読み込み（OPC用）
        /// </summary>
        /// <param name="driverConfig"></param>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadImportDefine(OpcDriverConfig driverConfig)
        {
            bool result = false;

            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        string localName = talsaroXmlNodeReader.LocalName;
                        switch (localName)
                        {
                            // Every name child of imports is passed to AddImportPath in file
                            // order; other children are ignored.
                            case "name":
                                // インポートパス名
                                driverConfig.AddImportPath(talsaroXmlNodeReader.ReadString());
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("imports"))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// レベルトリガ収集条件定義読み込み
        /// </summary>
        /// <param name="saveCondition">収集条件</param>
        /// <param name="driverConf">ドライバ設定</param>
        /// <returns></returns>
        private bool ReadLevelTriggerCond(ISaveCondition saveCondition, DriverConfig driverConf)
        {
            // Reads save_condition entries until the closing save_conditions tag and adds each as
            // a LEVEL condition. Entries that carry neither a signal nor an alarm attribute are
            // added too, with default values.
            bool result = false;

            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        string buf;
                        string localName = talsaroXmlNodeReader.LocalName;
                        switch (localName)
                        {
                            case "save_condition":
                                var cond = new LevelSignalCond();

                                // シグナルID
                                buf = talsaroXmlNodeReader.GetAttribute("signal");
                                // A condition refers either to a signal, with an operator and a
                                // comparison value, or, when signal is empty or missing, to an
                                // alarm.
                                if (!string.IsNullOrEmpty(buf))
                                {
                                    cond.SignalId = Convert.ToInt32(buf);

                                    // 演算子
                                    cond.Operator = talsaroXmlNodeReader.GetAttribute("cond");

                                    // 比較値
                                    buf = talsaroXmlNodeReader.GetAttribute("val");

                                    // シグナル設定を取得
                                    SignalConfig config = driverConf.GetSignalConfig(cond.SignalId);

                                    // val must be present whenever signal is: a missing val leaves
                                    // buf null, Equals then throws, and the read ends with false.
                                    // An empty val keeps the condition's default values.
                                    if (buf.Equals("") == false)
                                    {
                                        // For projects whose version is below 2.11, the value of a
                                        // BCD16 or BCD32 signal passes through
                                        // BcdUtil.ConvertDecimalToBcd first; versions 2.11 and
                                        // above use the stored value as is. Convert.ToInt64 needs
                                        // integer text there, so "12.5" throws.
                                        if (this.projectConfig.ProjectVersion < 2.11)
                                        {
                                            if (config != null)
                                            {
                                                if ((config.DataType == Define.DATA_TYPE.BCD16) || (config.DataType == Define.DATA_TYPE.BCD32))
                                                {
                                                    buf = BcdUtil.ConvertDecimalToBcd(Convert.ToInt64(buf)).ToString();
                                                }
                                            }
                                        }

                                        // Each condition stores the value as float, truncated long
                                        // and double: "7.9" gives FVal 7.9f, LVal 7 and DVal 7.9.
                                        cond.FVal = (Single)Convert.ToDouble(buf);
                                        cond.LVal = (Int64)Convert.ToDouble(buf);
                                        cond.DVal = Convert.ToDouble(buf);
                                    }

                                    // シグナルがBIT型かの判断
                                    if (config != null)
                                    {
                                        // BIT signals have their operator rewritten by
                                        // ConvertBitOperator, based on LVal. For example "GT" with
                                        // value 0 becomes "EQ" with value 1. When no rule applies,
                                        // the operator becomes "NA" and the values stay as parsed.
                                        if (config.DataType == Define.DATA_TYPE.BIT)
                                        {
                                            // true の場合は演算子を書換え
                                            string convType;
                                            long convValue;
                                            bool isTure = this.ConvertBitOperator(cond.Operator, cond.LVal, out convType, out convValue);
                                            cond.Operator = convType;
                                            if (isTure)
                                            {
                                                cond.FVal = convValue;
                                                cond.LVal = convValue;
                                                cond.DVal = convValue;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    buf = talsaroXmlNodeReader.GetAttribute("alarm");
                                    if (!string.IsNullOrEmpty(buf))
                                    {
                                        // An alarm-based condition stores only the alarm id and an
                                        // operator id. Its comparison values stay at their
                                        // defaults.
                                        cond.AlarmId = Convert.ToInt32(buf);
                                        // 演算子はNEを指定
                                        cond.OperatorId = 8;
                                    }
                                }

                                saveCondition.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.LEVEL, cond);
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("save_conditions"))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// エッジトリガ条件定義読み込み
        /// </summary>
        /// <param name="groupConf">グループ設定</param>
        /// <returns></returns>
        private bool ReadEdgeTriggerCond(GroupConfig groupConf)
        {
            // グループの収集条件を初期化
            groupConf.SaveCondition = new EdgeTriggerCond();

            bool result = false;

            string buf;
            // curType switches between EDGE_START and EDGE_END as start_condition and
            // end_condition elements are met. save_condition entries that come before either one
            // are treated as start conditions.
            Define.SAVE_COND_SIGNAL_TYPE curType = Define.SAVE_COND_SIGNAL_TYPE.EDGE_START;

            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        string localName = talsaroXmlNodeReader.LocalName;
                        switch (localName)
                        {
                            case "start_condition":
                                // 開始条件定義
                                curType = Define.SAVE_COND_SIGNAL_TYPE.EDGE_START;
                                break;

                            case "end_condition":
                                // 終了条件定義
                                curType = Define.SAVE_COND_SIGNAL_TYPE.EDGE_END;
                                break;

                            // 収集条件
                            case "save_condition":
                                var cond = new EdgeSignalCond();

                                // シグナルインデックス
                                buf = talsaroXmlNodeReader.GetAttribute("index");
                                if (!string.IsNullOrEmpty(buf))
                                {
                                    // index is optional and defaults to 0.
                                    cond.Index = Convert.ToInt32(buf);
                                }
                                else
                                {
                                    cond.Index = 0;
                                }

                                // シグナルタグID
                                buf = talsaroXmlNodeReader.GetAttribute("signal");
                                if (!string.IsNullOrEmpty(buf))
                                {
                                    cond.SignalId = Convert.ToInt32(buf);

                                    // 演算子
                                    cond.Operator = talsaroXmlNodeReader.GetAttribute("cond");

                                    // 比較値
                                    buf = talsaroXmlNodeReader.GetAttribute("val");
                                    // Unlike the level reader, this reader tolerates a missing or
                                    // empty val, and BIT signals get no operator conversion.
                                    if (!string.IsNullOrEmpty(buf))
                                    {
                                        // Same version rule as in ReadLevelTriggerCond: below
                                        // 2.11, BCD16 and BCD32 values pass through BcdUtil. The
                                        // signal is looked up through the group's
                                        // ParentDriverConfig, which was set when the group element
                                        // was read.
                                        if (projectConfig.ProjectVersion < 2.11)
                                        {
                                            // シグナル設定を取得
                                            SignalConfig config = groupConf.ParentDriverConfig.GetSignalConfig(cond.SignalId);
                                            if (config != null)
                                            {
                                                if ((config.DataType == Define.DATA_TYPE.BCD16) || (config.DataType == Define.DATA_TYPE.BCD32))
                                                {
                                                    buf = BcdUtil.ConvertDecimalToBcd(Convert.ToInt64(buf)).ToString();
                                                }
                                            }
                                        }

                                        cond.FVal = (Single)Convert.ToDouble(buf);
                                        cond.LVal = (Int64)Convert.ToDouble(buf);
                                        cond.DVal = Convert.ToDouble(buf);
                                    }
                                }
                                else
                                {
                                    buf = talsaroXmlNodeReader.GetAttribute("alarm");
                                    if (!string.IsNullOrEmpty(buf))
                                    {
                                        cond.AlarmId = Convert.ToInt32(buf);
                                        // 演算子はNEを指定
                                        cond.OperatorId = 8;
                                    }
                                }

                                // The condition is filed under whichever section, start or end,
                                // was opened last.
                                groupConf.SaveCondition.AddSaveCondition(curType, cond);
                                break;

                            case "start_detail":
                                // start_detail and detail are consumed by their own readers up to
                                // their end tags.
                                this.ReadStartConditionDetail(groupConf);
                                break;

                            case "detail":
                                this.ReadEndConditionDetail(groupConf);
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("save_conditions"))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// エッジトリガ条件開始定義読み込み
        /// </summary>
        /// <param name="groupConf">グループ設定</param>
        /// <returns></returns>
        private bool ReadStartConditionDetail(GroupConfig groupConf)
        {
            try
            {
                // Returns true at the closing start_detail tag and also when the reader runs out.
                // It returns false only when an exception is thrown.
                while (talsaroXmlNodeReader.Read())
                {
                    string buf = string.Empty;

                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        string localName = talsaroXmlNodeReader.LocalName;
                        switch (localName)
                        {
                            // 開始条件成立後すぐに収集を開始する
                            case "startup_trigger":
                                buf = talsaroXmlNodeReader.ReadString();
                                // Only "1" sets IsStartupTrigger.
                                groupConf.IsStartupTrigger = (buf == "1") ? true : false;
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("start_detail"))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// エッジトリガ条件終了定義読み込み
        /// </summary>
        /// <param name="gc">グループ設定</param>
        /// <returns></returns>
        private bool ReadEndConditionDetail(GroupConfig gc)
        {
            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    string buf = string.Empty;

                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        string localName = talsaroXmlNodeReader.LocalName;
                        switch (localName)
                        {
                            case "timeout_detection":
                                // The presence of timeout_detection alone enables timeout
                                // detection. Its content is not read, and nothing here sets the
                                // flag back to false.
                                gc.IsTimeOutDetection = true;
                                break;

                            case "timeout":
                                int timeout;
                                // A non-numeric timeout leaves EndDetailTimeOut at its previous
                                // value instead of failing.
                                if (!int.TryParse(talsaroXmlNodeReader.ReadString(), out timeout))
                                {
                                    break;
                                }
                                gc.EndDetailTimeOut = timeout;
                                break;

                            case "alarm_timeout_detection":
                                buf = talsaroXmlNodeReader.ReadString();
                                // Both remaining flags are true only for the exact text "1".
                                gc.IsAlarmTimeOutDetection = (buf == "1") ? true : false;
                                break;

                            case "timeout_detected_accumulation":
                                buf = talsaroXmlNodeReader.ReadString();
                                gc.IsTimeOutDetectedAccumulation = (buf == "1") ? true : false;
                                break;

                            default:
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("detail"))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// アラーム条件登録
        /// </summary>
        /// <param name="alarmConf">アラーム設定</param>
        /// <param name="cond">アラーム収集条件</param>
        /// <param name="type">シグナル種別</param>
        /// <param name="driverConf">ドライバ設定</param>
        private void AddAlarmCond(AlarmConfig alarmConf, AlarmSignalCond cond, Define.SAVE_COND_SIGNAL_TYPE type, DriverConfig driverConf)
        {
            // シグナル設定を取得
            if ((cond != null) && (0 <= cond.SignalId))
            {
                // Reached only for a non-null condition whose SignalId is 0 or more. Otherwise the
                // lookup is skipped, and the condition is still registered below exactly as given.
                SignalConfig config = driverConf.GetSignalConfig(cond.SignalId);
                if (config != null)
                {
                    // シグナルがBIT型かの判断
                    if (config.DataType == Define.DATA_TYPE.BIT)
                    {
                        // true の場合は演算子を書換え
                        string convType;
                        long convValue;
                        // For BIT signals the operator, and when a rule applies the value too, are
                        // rewritten. "LE" with value 0 becomes "EQ" with 0 in DVal, FVal and LVal.
                        // An operator without a rule becomes "NA" with its values unchanged.
                        bool isTure = this.ConvertBitOperator(cond.Operator, cond.LVal, out convType, out convValue);
                        cond.Operator = convType;
                        if (isTure)
                        {
                            cond.DVal = convValue;
                            cond.FVal = convValue;
                            cond.LVal = convValue;
                        }
                    }
                }
            }

            // 条件を登録
            alarmConf.AddSaveCondition(type, cond);
        }

        /// <summary>
        /// アラーム収集条件定義読み込み
        /// </summary>
        /// <param name="alarmConf">アラーム設定</param>
        /// <param name="type">シグナル種別</param>
        /// <param name="driverConf">ドライバ設定</param>
        private void ReadAlarmCond(AlarmConfig alarmConf, Define.SAVE_COND_SIGNAL_TYPE type, DriverConfig driverConf)
        {
            string buf;
            string localName;

            // シグナル種別ごとに読み込み終了タグを定義
            string readUntilDefine = string.Empty;
            // The end tag to stop on depends on the condition type. Any other type returns without
            // reading, which leaves the reader inside the condition element for the caller.
            if (type == Define.SAVE_COND_SIGNAL_TYPE.ALARM_DETECT)
            {
                // 発生条件
                readUntilDefine = "detect_condition";
            }
            else if (type == Define.SAVE_COND_SIGNAL_TYPE.ALARM_RECOVER)
            {
                // 回復条件
                readUntilDefine = "recover_condition";
            }
            else
            {
                return;
            }

            // There is no try block here. A bad attribute throws to ReadDriverAlarmDefine's catch,
            // which ends the whole alarms section with false.
            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                {
                    localName = talsaroXmlNodeReader.LocalName;
                    switch (localName)
                    {
                        // シグナル条件
                        case "signal_condition":
                            var cond = new AlarmSignalCond();

                            // シグナルインデックス
                            buf = talsaroXmlNodeReader.GetAttribute("index");
                            // index and signal use Convert.ToInt32, so a missing attribute gives 0
                            // while non-numeric text throws.
                            cond.Index = Convert.ToInt32(buf);

                            // シグナルID
                            buf = talsaroXmlNodeReader.GetAttribute("signal");
                            cond.SignalId = Convert.ToInt32(buf);

                            // 演算子
                            cond.Operator = talsaroXmlNodeReader.GetAttribute("cond");

                            // 比較値
                            buf = talsaroXmlNodeReader.GetAttribute("val");
                            if (!string.IsNullOrEmpty(buf))
                            {
                                // Same below-2.11 BCD conversion as the group readers, looked up
                                // among this driver's signals.
                                if (this.projectConfig.ProjectVersion < 2.11)
                                {
                                    // シグナル設定を取得
                                    SignalConfig config = driverConf.GetSignalConfig(cond.SignalId);
                                    if (config != null)
                                    {
                                        if ((config.DataType == Define.DATA_TYPE.BCD16) || (config.DataType == Define.DATA_TYPE.BCD32))
                                        {
                                            buf = BcdUtil.ConvertDecimalToBcd(Convert.ToInt64(buf)).ToString();
                                        }
                                    }
                                }

                                cond.FVal = (Single)Convert.ToDouble(buf);
                                cond.LVal = (Int64)Convert.ToDouble(buf);
                                cond.DVal = Convert.ToDouble(buf);
                            }

                            // 条件を登録
                            this.AddAlarmCond(alarmConf, cond, type, driverConf);
                            break;
                    }
                }
                else
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (talsaroXmlNodeReader.LocalName.Equals(readUntilDefine))
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// アラームPLC信号出力読み込み
        /// </summary>
        /// <param name="alarmConfig"></param>
        private void ReadAlarmPlcOutput(AlarmConfig alarmConfig)
        {
            // 出力の有効/無効設定
            var enableWrite = talsaroXmlNodeReader.GetAttribute("write_enable");
            bool tmpBool = false;
            // bool.TryParse accepts "true" or "false" in any letter case. A missing attribute or
            // any other value leaves PlcWriteEnable false.
            bool.TryParse(enableWrite, out tmpBool);
            alarmConfig.PlcWriteEnable = tmpBool;

            // An empty plc_output element has no end tag. Without this return, the loop below
            // would read past it into the following siblings until some closing plc_output tag or
            // the end of the document.
            if (talsaroXmlNodeReader.IsEmptyElement)
            {
                return;
            }

            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                {
                    switch (talsaroXmlNodeReader.LocalName)
                    {
                        case "write_device":
                            alarmConfig.PlcWriteDevice = talsaroXmlNodeReader.ReadString();
                            break;
                        case "off_delay_min":
                            var buf = talsaroXmlNodeReader.ReadString();
                            int tmpInt = 0;
                            // A non-numeric off_delay_min stores 0, because TryParse outputs 0
                            // when it fails.
                            int.TryParse(buf, out tmpInt);
                            alarmConfig.PlcOffDelayMin = tmpInt;
                            break;
                    }
                }
                else
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (talsaroXmlNodeReader.LocalName.Equals("plc_output"))
                        {
                            break;
                        }
                    }
                }
            }

        }
        /// <summary>
        /// アラームメール送信読み込み
        /// </summary>
        /// <param name="alarmConfig"></param>
        private void ReadAlarmMailSend(AlarmConfig alarmConfig)
        {
            // 出力の有効/無効設定
            var enableSend = talsaroXmlNodeReader.GetAttribute("send_enable");
            bool tmpBool = false;
            bool.TryParse(enableSend, out tmpBool);
            alarmConfig.MailSendEnable = tmpBool;

            // Same empty-element guard as ReadAlarmPlcOutput, needed because the loop stops only
            // at the closing mail_send tag.
            if (talsaroXmlNodeReader.IsEmptyElement)
            {
                return;
            }

            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                {
                    if (talsaroXmlNodeReader.LocalName.Equals("mail_format_id"))
                    {
                        var buf = talsaroXmlNodeReader.ReadString();
                        Int32 tmpInt = 0;
                        // A non-numeric mail_format_id is skipped, and MailFormatId keeps its
                        // previous value.
                        if (!Int32.TryParse(buf, out tmpInt))
                        {
                            continue;
                        }
                        alarmConfig.MailFormatId = tmpInt;
                    }
                }
                else
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (talsaroXmlNodeReader.LocalName.Equals("mail_send"))
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// デジガード設定読み込み
        /// </summary>
        /// <param name="projectConfig"></param>
        private void ReadDiguardSetting(ProjectConfig projectConfig)
        {
            // Reads until the closing diguard_setting tag. Every recognised value is stored as raw
            // text, and camera_setting goes to the camera reader that ReadXProtectSetting also
            // uses.
            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                {
                    switch (talsaroXmlNodeReader.LocalName)
                    {
                        case "auth":
                            projectConfig.DiguardSettingAuth = talsaroXmlNodeReader.ReadString();
                            break;
                        case "commap":
                            projectConfig.DiguardSettingCommap = talsaroXmlNodeReader.ReadString();
                            break;
                        case "component":
                            projectConfig.DiguardSettingComponent = talsaroXmlNodeReader.ReadString();
                            break;
                        case "dgnetavxmanager":
                            projectConfig.DiguardSettingDgNetAvxManager = talsaroXmlNodeReader.ReadString();
                            break;
                        case "camconf":
                            projectConfig.DiguardSettingCamconf = talsaroXmlNodeReader.ReadString();
                            break;
                        case "camera_setting":
                            this.ReadCameraSetting(projectConfig);
                            break;
                    }
                }
                else
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement && talsaroXmlNodeReader.LocalName == "diguard_setting")
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// XProtect設定読み込み
        /// </summary>
        /// <param name="projectConfig"></param>
        private void ReadXProtectSetting(ProjectConfig projectConfig)
        {
            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                {
                    switch (talsaroXmlNodeReader.LocalName)
                    {
                        case "login_info":
                            projectConfig.XProtectSettingLoginInfo = talsaroXmlNodeReader.ReadString();
                            break;
                        case "camera_info":
                            // The id and filename attributes are read before ReadString, because
                            // ReadString moves the reader off the start tag, where attributes are
                            // available.
                            var id = talsaroXmlNodeReader.GetAttribute("id");
                            var fileName = talsaroXmlNodeReader.GetAttribute("filename");
                            var value = talsaroXmlNodeReader.ReadString();
                            var cameraInfo = new XProtectCameraInfo();
                            cameraInfo.FileName = fileName;
                            cameraInfo.Value = value;
                            // Entries are keyed by the raw id text, which is not converted to a
                            // number here.
                            projectConfig.XProtectSettingCameraInfos.Add(id, cameraInfo);
                            break;
                        case "camera_setting":
                            this.ReadCameraSetting(projectConfig);
                            break;
                    }
                }
                else
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement && talsaroXmlNodeReader.LocalName == "xprotect_setting")
                    {
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// カメラ設定読み込み
        /// </summary>
        /// <param name="projectConfig"></param>
        private void ReadCameraSetting(ProjectConfig projectConfig)
        {
            // Same empty-element guard as the other optional sections; otherwise the loop stops
            // only at the closing camera_setting tag.
            if (talsaroXmlNodeReader.IsEmptyElement)
            {
                return;
            }

            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                {
                    string localName = talsaroXmlNodeReader.LocalName;
                    switch (localName)
                    {
                        case "camera":
                            // Every camera child becomes one Camera built from its attributes and
                            // added to the project. Nothing here checks for repeated ids.
                            projectConfig.AddCamera(this.GetCamera(talsaroXmlNodeReader));
                            break;
                    }
                }
                else
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement && talsaroXmlNodeReader.LocalName == "camera_setting")
                    {
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// カメラグループ設定読み込み
        /// </summary>
        /// <param name="gc"></param>
        private void ReadCameraGroupSetting(GroupConfig gc)
        {
            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                {
                    switch (talsaroXmlNodeReader.LocalName)
                    {
                        case "save_video":
                            var saveVideo = talsaroXmlNodeReader.ReadString();
                            // Only "1" turns on video saving.
                            gc.IsVideoSave = saveVideo.Equals("1") ? true : false;
                            break;
                        case "camera":
                            var id = talsaroXmlNodeReader.GetAttribute("id");
                            // Camera ids are hexadecimal, as in GetCamera, so "1A" becomes 26.
                            gc.AddCameraId(Convert.ToInt32(id, 16));
                            break;
                    }
                }
                else
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement && talsaroXmlNodeReader.LocalName == "camera_group_setting")
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 指定したnodeからカメラの情報を取得する
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private Camera GetCamera(XmlNodeReader reader)
        {
            // The attributes come from the reader field; the single caller passes that same field
            // as reader.
            Camera camera = new Camera();

            // カメラID
            var id = talsaroXmlNodeReader.GetAttribute("id");
            // The id is hexadecimal: "FF" gives 255, and a missing id gives 0 because
            // Convert.ToInt32 returns 0 for null.
            camera.Id = Convert.ToInt32(id, 16);

            // カメラ名
            var name = talsaroXmlNodeReader.GetAttribute("name");
            // Text attributes are stored as returned, so a missing name, model, destination or
            // recorder id stays null. recorder_version is the only one replaced by an empty
            // string.
            camera.Name = name;

            // カメラモデル型式
            var model = talsaroXmlNodeReader.GetAttribute("model");
            camera.Model = model;

            // 保存先のレコーダー
            var destinationToSave = talsaroXmlNodeReader.GetAttribute("destination_tosave");
            camera.DestinationToSave = destinationToSave;

            // レコーダーID
            var recorderId = talsaroXmlNodeReader.GetAttribute("recorder_id");
            camera.RecorderId = recorderId;

            // レコーダーバージョン
            var recorderVersion = talsaroXmlNodeReader.GetAttribute("recorder_version");
            camera.RecorderVersion = recorderVersion ?? string.Empty;

            // パンチルトタイプのカメラ設定
            var ptz = talsaroXmlNodeReader.GetAttribute("ptz");
            // IsPtz is true only when ptz is exactly "1"; a missing attribute means false.
            camera.IsPtz = ptz == "1";

            return camera;
        }
        
        /// <summary>
        /// 自動CSV設定読み込み
        /// </summary>
        /// <param name="gc"></param>
        private void ReadAutoCsvSetting(GroupConfig gc)
        {
            // output_enable is captured before the loop, because GetAttribute works only on the
            // current element and the loop moves the reader into the children.
            var strAutoCsvOutputEnable = this.talsaroXmlNodeReader.GetAttribute("output_enable");

            while (talsaroXmlNodeReader.Read())
            {
                // The loop stops at the first end tag it reads. Children read with ReadString, and
                // those consumed by the nested loops, do not surface their end tags here, so that
                // first end tag is normally the closing auto_csv tag.
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element && talsaroXmlNodeReader.LocalName.Equals("csv_out"))
                {
                    var autoCsv = talsaroXmlNodeReader.ReadString();
                    gc.AutoCsvOut = Convert.ToInt32(autoCsv);

                    bool isAutoCsvOutputEnable = false;

                    // An explicit output_enable wins. Without a parsable one, the flag follows
                    // csv_out, so csv_out "0" disables output and "2" enables it. If csv_out never
                    // appears, IsAutoCsvOutput is not set at all.
                    if (bool.TryParse(strAutoCsvOutputEnable, out isAutoCsvOutputEnable))
                    {
                        gc.IsAutoCsvOutput = isAutoCsvOutputEnable;
                    }
                    else if (gc.AutoCsvOut == 0)
                    {
                        gc.IsAutoCsvOutput = false;
                    }
                    else
                    {
                        gc.IsAutoCsvOutput = true;
                    }
                }
                else if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element && talsaroXmlNodeReader.LocalName.Equals("keep_days"))
                {
                    var autoCsvSaveDays = talsaroXmlNodeReader.ReadString();
                    // keep_days must be numeric. A bad value throws to the group reader's catch
                    // and ends the groups read.
                    gc.AutoCsvSave = Convert.ToInt32(autoCsvSaveDays);
                }
                else if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element && talsaroXmlNodeReader.LocalName.Equals("folder_setting"))
                {
                    while (talsaroXmlNodeReader.Read())
                    {
                        // by_each_day counts only as the lowercase text "true"; "True" or "1"
                        // leaves the setting false.
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element && talsaroXmlNodeReader.LocalName.Equals("by_each_day"))
                        {
                            var byEachDay = talsaroXmlNodeReader.ReadString();
                            gc.IsAutoCsvFolderByEachDay = byEachDay.Equals("true") ? true : false;
                        }
                        else if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            // The folder and file loops each stop at the first end tag they read,
                            // normally the closing folder_setting or file_setting tag.
                            break;
                        }
                    }
                }
                else if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element && talsaroXmlNodeReader.LocalName.Equals("file_setting"))
                {
                    while (talsaroXmlNodeReader.Read())
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element && talsaroXmlNodeReader.LocalName.Equals("by_each_day"))
                        {
                            var byEachDay = talsaroXmlNodeReader.ReadString();
                            gc.IsAutoCsvFileByEachDay = byEachDay.Equals("true") ? true : false;
                        }
                        else if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element && talsaroXmlNodeReader.LocalName.Equals("specify_max_record"))
                        {
                            var enable = talsaroXmlNodeReader.GetAttribute("enable");
                            // Splitting by record count is on only when enable is "true" in
                            // lowercase. max_record is applied whenever it is present and
                            // non-empty, whatever enable says.
                            if (enable != null && enable.Equals("true"))
                            {
                                gc.IsAutoCsvFileByEachRow = true;
                            }
                            else
                            {
                                gc.IsAutoCsvFileByEachRow = false;
                            }
                            var maxRecord = talsaroXmlNodeReader.GetAttribute("max_record");
                            if (maxRecord != null && !maxRecord.Equals(""))
                            {
                                gc.FileRows = Convert.ToInt32(maxRecord);
                            }
                        }
                        else if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            break;
                        }
                    }
                }
                else if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 通知設定読み込み
        /// </summary>
        /// <param name="projectConfig"></param>
        private void ReadNotifySetting(ProjectConfig projectConfig)
        {
            if (talsaroXmlNodeReader.IsEmptyElement)
            {
                return;
            }

            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                {
                    switch (talsaroXmlNodeReader.LocalName)
                    {
                        case "plc_output_setting":
                            // PLC先出力設定読み込み
                            this.ReadPlcOutputSetting(projectConfig);
                            break;
                        case "mail_send_setting":
                            // メール送信設定読み込み
                            this.ReadMailSendSetting(projectConfig);
                            break;
                        case "live_check_tool_setting":
                            // 常設表示灯設定読み込み
                            var enable = talsaroXmlNodeReader.GetAttribute("enable");
                            bool isPatliteEnable = false;
                            // An enable attribute that parses as a bool marks the setting as
                            // present, and its contents are read. A missing or unparsable
                            // attribute marks it absent; the element's children are then walked by
                            // this loop and ignored.
                            if (bool.TryParse(enable, out isPatliteEnable)) 
                            {
                                projectConfig.IsPatliteSetting = true;
                                projectConfig.PatliteInfo.IsPatliteOutput = isPatliteEnable;
                                // ReadLiveCheckToolSetting stops only at a closing system tag or
                                // the end of the document. What it parses here therefore ends
                                // wherever such a tag appears, not at the closing
                                // live_check_tool_setting tag.
                                this.ReadLiveCheckToolSetting(projectConfig.PatliteInfo);
                            }
                            else
                            {
                                projectConfig.IsPatliteSetting = false;
                            }
                            break;
                    }
                }
                else
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (talsaroXmlNodeReader.LocalName.Equals("notify_setting"))
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// PLC先出力設定読み込み
        /// </summary>
        /// <param name="projectConfig"></param>
        private void ReadPlcOutputSetting(ProjectConfig projectConfig)
        {
            // 出力の有効/無効設定
            var enableWrite = talsaroXmlNodeReader.GetAttribute("write_enable");
            var specifyPlcEnable = talsaroXmlNodeReader.GetAttribute("specify_plc_enable");
            bool tmpWrite = false;
            bool tmpPlc = false;
            // Both flags stay false when the attribute is missing or is not "true" or "false".
            bool.TryParse(enableWrite, out tmpWrite);
            bool.TryParse(specifyPlcEnable, out tmpPlc);
            projectConfig.PlcWriteEnable = tmpWrite;
            projectConfig.SpecifyPlcEnable = tmpPlc;

            if (talsaroXmlNodeReader.IsEmptyElement)
            {
                return;
            }

            // These flags gate the nested values. cpu is read only after specify_plc has been
            // seen, and the connection parameters only after the nested connection element.
            // Matching elements that appear earlier are ignored.
            bool isSpecifyPlc = false;
            bool isMelsecConnect = false;

            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                {
                    switch (talsaroXmlNodeReader.LocalName)
                    {
                        case "specify_plc":
                            // PLC指定
                            isSpecifyPlc = true;
                            break;
                        case "cpu":
                            if (!isSpecifyPlc) { break; }
                            projectConfig.plcOutputSetting.Cpu = talsaroXmlNodeReader.ReadString();
                            break;
                        case "melsec_connect":
                            if (!isSpecifyPlc) { break; }
                            // PLC指定/MELSECNET/接続PLC
                            isMelsecConnect = true;
                            break;
                        case "dsp":
                            if (!isMelsecConnect) { break; }
                            projectConfig.plcOutputSetting.Dsp = talsaroXmlNodeReader.ReadString();
                            break;
                        case "cnct_cpu":
                            if (!isMelsecConnect) { break; }
                            projectConfig.plcOutputSetting.CnctCpu = talsaroXmlNodeReader.ReadString();
                            break;
                        case "cnct_cpu3":
                            if (!isMelsecConnect) { break; }
                            projectConfig.plcOutputSetting.CnctCpu3 = talsaroXmlNodeReader.ReadString();
                            break;
                        case "cnct_epc":
                            if (!isMelsecConnect) { break; }
                            projectConfig.plcOutputSetting.CnctEpc = talsaroXmlNodeReader.ReadString();
                            break;
                        case "cnct_ep2":
                            if (!isMelsecConnect) { break; }
                            projectConfig.plcOutputSetting.CnctEp2 = talsaroXmlNodeReader.ReadString();
                            break;
                        case "cnct_ep3":
                            if (!isMelsecConnect) { break; }
                            projectConfig.plcOutputSetting.CnctEp3 = talsaroXmlNodeReader.ReadString();
                            break;
                        case "cnct_param":
                            if (!isMelsecConnect) { break; }
                            projectConfig.plcOutputSetting.CnctParam = talsaroXmlNodeReader.ReadString();
                            break;
                        case "open_param":
                            // オープンパラメータ読み込み
                            if (!isMelsecConnect) { break; }
                            // open_param is consumed by ReadOpenParam up to its end tag, so
                            // children such as cpu_type_str never reach this switch.
                            this.ReadOpenParam(projectConfig);
                            break;
                    }
                }
                else
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (talsaroXmlNodeReader.LocalName.Equals("plc_output_setting"))
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// オープンパラメータ読み込み
        /// </summary>
        /// <param name="projectConfig"></param>
        private void ReadOpenParam(ProjectConfig projectConfig)
        {
            // An empty open_param returns at once, because the loop stops only at the closing
            // open_param tag.
            if (talsaroXmlNodeReader.IsEmptyElement)
            {
                return;
            }

            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                {
                    switch (talsaroXmlNodeReader.LocalName)
                    {
                        case "cpu_type_str":
                            // CPUタイプ文字列
                            projectConfig.plcOutputSetting.OpenParam.CpuTypeStr = talsaroXmlNodeReader.ReadString();
                            break;
                        case "network_number":
                            // ネットワーク番号
                            var networkNumber = talsaroXmlNodeReader.ReadString();
                            int netTmp = 0;
                            // Every numeric open parameter uses int.TryParse. An empty or
                            // non-numeric value stores 0 instead of failing the project.
                            int.TryParse(networkNumber, out netTmp);
                            projectConfig.plcOutputSetting.OpenParam.NetworkNumber = netTmp;
                            break;
                        case "station_number":
                            // ステーション番号
                            var stationNumber = talsaroXmlNodeReader.ReadString();
                            int staTmp = 0;
                            int.TryParse(stationNumber, out staTmp);
                            projectConfig.plcOutputSetting.OpenParam.StationNumber = staTmp;
                            break;
                        case "unit_number":
                            // ユニット番号
                            var unitNumber = talsaroXmlNodeReader.ReadString();
                            int untTmp = 0;
                            int.TryParse(unitNumber, out untTmp);
                            projectConfig.plcOutputSetting.OpenParam.UnitNumber = untTmp;
                            break;
                        case "connect_unit_number":
                            // 接続先ユニット番号
                            var connUntNumber = talsaroXmlNodeReader.ReadString();
                            int untTmp2 = 0;
                            int.TryParse(connUntNumber, out untTmp2);
                            projectConfig.plcOutputSetting.OpenParam.ConnectUnitNumber = untTmp2;
                            break;
                        case "io_number":
                            // IO番号
                            var ioNumber = talsaroXmlNodeReader.ReadString();
                            int io = 0;
                            int.TryParse(ioNumber, out io);
                            projectConfig.plcOutputSetting.OpenParam.IONumber = io;
                            break;
                        case "cpu_type":
                            // CPUタイプ
                            var cpuType = talsaroXmlNodeReader.ReadString();
                            int cpu = 0;
                            int.TryParse(cpuType, out cpu);
                            projectConfig.plcOutputSetting.OpenParam.CpuType = cpu;
                            break;
                        case "cpu_series":
                            // CPUタイプ(CPUシリーズ)
                            var cpuSeries = talsaroXmlNodeReader.ReadString();
                            Define.CPU_SERIES cpuSer = Define.CPU_SERIES.UNKNOWN;
                            // Enum.TryParse sets cpuSer to the enum's zero value when parsing
                            // fails, which replaces the UNKNOWN initializer. An integer string is
                            // also accepted as a raw value.
                            Enum.TryParse(cpuSeries, out cpuSer);
                            projectConfig.plcOutputSetting.OpenParam.CpuSeries = cpuSer;
                            break;
                        case "unit_type":
                            // ネットワークタイプ
                            var unitType = talsaroXmlNodeReader.ReadString();
                            int unitTypeInt = 0;
                            int.TryParse(unitType, out unitTypeInt);
                            projectConfig.plcOutputSetting.OpenParam.UnitType = unitTypeInt;
                            break;
                        case "packet_type":
                            // パケットタイプ
                            var packetType = talsaroXmlNodeReader.ReadString();
                            int packetTypeInt = 0;
                            int.TryParse(packetType, out packetTypeInt);
                            projectConfig.plcOutputSetting.OpenParam.PacketType = packetTypeInt;
                            break;
                        case "protocol_type":
                            // プロトコル
                            var protocolType = talsaroXmlNodeReader.ReadString();
                            int protocolTypeInt = 0;
                            int.TryParse(protocolType, out protocolTypeInt);
                            projectConfig.plcOutputSetting.OpenParam.ProtocolType = protocolTypeInt;
                            break;
                        case "port_number":
                            // ポート番号
                            var portNumber = talsaroXmlNodeReader.ReadString();
                            int portNumberInt = 0;
                            int.TryParse(portNumber, out portNumberInt);
                            projectConfig.plcOutputSetting.OpenParam.PortNumber = portNumberInt;
                            break;
                        case "baud_rate":
                            // ボーレート
                            var baudRate = talsaroXmlNodeReader.ReadString();
                            int baudRateInt = 0;
                            int.TryParse(baudRate, out baudRateInt);
                            projectConfig.plcOutputSetting.OpenParam.BaudRate = baudRateInt;
                            break;
                        case "data_bits":
                            // データビット
                            var dataBits = talsaroXmlNodeReader.ReadString();
                            int dataBitsInt = 0;
                            int.TryParse(dataBits, out dataBitsInt);
                            projectConfig.plcOutputSetting.OpenParam.DataBits = dataBitsInt;
                            break;
                        case "parity":
                            // パリティ
                            var parity = talsaroXmlNodeReader.ReadString();
                            int parityInt = 0;
                            int.TryParse(parity, out parityInt);
                            projectConfig.plcOutputSetting.OpenParam.Parity = parityInt;
                            break;
                        case "stop_bits":
                            // ストップビット
                            var stopBits = talsaroXmlNodeReader.ReadString();
                            int stopBitsInt = 0;
                            int.TryParse(stopBits, out stopBitsInt);
                            projectConfig.plcOutputSetting.OpenParam.StopBits = stopBitsInt;
                            break;
                        case "control":
                            // コントロール
                            var control = talsaroXmlNodeReader.ReadString();
                            int controlInt = 0;
                            int.TryParse(control, out controlInt);
                            projectConfig.plcOutputSetting.OpenParam.Control = controlInt;
                            break;
                        case "host_address":
                            // ホスト局番
                            projectConfig.plcOutputSetting.OpenParam.HostAddress = talsaroXmlNodeReader.ReadString();
                            break;
                        case "cpu_time_out":
                            // CPUタイムアウト値
                            var cpuTimeOut = talsaroXmlNodeReader.ReadString();
                            int cpuTInt = 0;
                            int.TryParse(cpuTimeOut, out cpuTInt);
                            projectConfig.plcOutputSetting.OpenParam.CpuTimeOut = cpuTInt;
                            break;
                        case "time_out":
                            // タイムアウト値
                            var timeOut = talsaroXmlNodeReader.ReadString();
                            int timeIn = 0;
                            int.TryParse(timeOut, out timeIn);
                            projectConfig.plcOutputSetting.OpenParam.TimeOut = timeIn;
                            break;
                        case "sum_check":
                            // 計算チェック
                            var sumCheck = talsaroXmlNodeReader.ReadString();
                            int sumInt = 0;
                            int.TryParse(sumCheck, out sumInt);
                            projectConfig.plcOutputSetting.OpenParam.SumCheck = sumInt;
                            break;
                        case "source_network_number":
                            // 自ステーションネットワーク番号
                            var srcNetwork = talsaroXmlNodeReader.ReadString();
                            int srcNetIn = 0;
                            int.TryParse(srcNetwork, out srcNetIn);
                            projectConfig.plcOutputSetting.OpenParam.SourceNetworkNumber = srcNetIn;
                            break;
                        case "source_station_number":
                            // 自ステーション局番
                            var srcStation = talsaroXmlNodeReader.ReadString();
                            int srcStaIn = 0;
                            int.TryParse(srcStation, out srcStaIn);
                            projectConfig.plcOutputSetting.OpenParam.SourceStationNumber = srcStaIn;
                            break;
                        case "destination_port_number":
                            // 通信先I/F番号
                            var destPortN = talsaroXmlNodeReader.ReadString();
                            int destPortIn = 0;
                            int.TryParse(destPortN, out destPortIn);
                            projectConfig.plcOutputSetting.OpenParam.DestinationPortNumber = destPortIn;
                            break;
                        case "destination_io_number":
                            // 通信先I/O番号
                            var destIOn = talsaroXmlNodeReader.ReadString();
                            int destIOin = 0;
                            int.TryParse(destIOn, out destIOin);
                            projectConfig.plcOutputSetting.OpenParam.DestinationIONumber = destIOin;
                            break;
                        case "multi_drop_channel_number":
                            // マルチドロップチャンネル局番
                            var chNumber = talsaroXmlNodeReader.ReadString();
                            int chIn = 0;
                            int.TryParse(chNumber, out chIn);
                            projectConfig.plcOutputSetting.OpenParam.MultiDropChannelNumber = chIn;
                            break;
                        case "through_network_type":
                            // 中継ネットワーク種別
                            var throNetType = talsaroXmlNodeReader.ReadString();
                            int throNetIn = 0;
                            int.TryParse(throNetType, out throNetIn);
                            projectConfig.plcOutputSetting.OpenParam.ThroughNetworkType = throNetIn;
                            break;
                        case "intelligent_preference_bit":
                            // インテリジェント優先指定ビット
                            var preferBit = talsaroXmlNodeReader.ReadString();
                            int preferBitIn = 0;
                            int.TryParse(preferBit, out preferBitIn);
                            projectConfig.plcOutputSetting.OpenParam.IntelligentPreferenceBit = preferBitIn;
                            break;
                        case "did_property_bit":
                            // 交信データのコードビット
                            var didPropertyBit = talsaroXmlNodeReader.ReadString();
                            int didPropertyBitIn = 0;
                            int.TryParse(didPropertyBit, out didPropertyBitIn);
                            projectConfig.plcOutputSetting.OpenParam.DidPropertyBit = didPropertyBitIn;
                            break;
                        case "dsid_property_bit":
                            // 相手機器とEthernet接続時のデータ形式
                            var dsidPropertyBit = talsaroXmlNodeReader.ReadString();
                            int dsidPropertyBitIn = 0;
                            int.TryParse(dsidPropertyBit, out dsidPropertyBitIn);
                            projectConfig.plcOutputSetting.OpenParam.DsidPropertyBit = dsidPropertyBitIn;
                            break;
                        case "is_other_station":
                            var otherStation = talsaroXmlNodeReader.ReadString();
                            bool isOtherStation = true;
                            // bool.TryParse sets isOtherStation to false on failure, so the true
                            // initializer never survives. Only "true" in any letter case enables
                            // it, not "1".
                            bool.TryParse(otherStation, out isOtherStation);
                            projectConfig.plcOutputSetting.OpenParam.IsOtherStation = isOtherStation;
                            break;
                        //他局局設定パラメータ
                        case "host_network_number":
                            var hostNetNum = talsaroXmlNodeReader.ReadString();
                            int hostNetNumInt = 0;
                            int.TryParse(hostNetNum, out hostNetNumInt);
                            projectConfig.plcOutputSetting.OpenParam.HostNetworkNumber = hostNetNumInt;
                            break;
                        case "host_station_number":
                            var hostStaNum = talsaroXmlNodeReader.ReadString();
                            int hostStaNumInt = 0;
                            int.TryParse(hostStaNum, out hostStaNumInt);
                            projectConfig.plcOutputSetting.OpenParam.HostStationNumber = hostStaNumInt;
                            break;
                    }
                }
                else
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (talsaroXmlNodeReader.LocalName.Equals("open_param"))
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// メール送信設定読み込み
        /// </summary>
        /// <param name="projectConfig"></param>
        private void ReadMailSendSetting(ProjectConfig projectConfig)
        {
            // 出力の有効/無効設定
            var enableSend = talsaroXmlNodeReader.GetAttribute("send_enable");
            bool tmpBool = false;
            // A missing or unparsable send_enable leaves MailSendEnable false.
            bool.TryParse(enableSend, out tmpBool);
            projectConfig.MailSendEnable = tmpBool;

            if (talsaroXmlNodeReader.IsEmptyElement)
            {
                return;
            }

            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                {
                    switch (talsaroXmlNodeReader.LocalName)
                    {
                        // The server, address group and format sections each parse up to their own
                        // end tag.
                        case "mail_server":
                            // メールサーバ読み込み
                            this.ReadMailServer(projectConfig);
                            break;
                        case "mail_addr_groups":
                            // メールアドレスグループ読み込み
                            this.ReadMailAddrerssGroup(projectConfig);
                            break;
                        case "mail_formats":
                            // メール書式読み込み
                            this.ReadMailFormats(projectConfig);
                            break;
                    }
                }
                else
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (talsaroXmlNodeReader.LocalName.Equals("mail_send_setting"))
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// メールサーバ読み込み
        /// </summary>
        /// <param name="projectConfig"></param>
        private void ReadMailServer(ProjectConfig projectConfig)
        {
            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                {
                    switch (talsaroXmlNodeReader.LocalName)
                    {
                        case "smtp_host":
                            projectConfig.mailServer.SmtpHost = talsaroXmlNodeReader.ReadString();
                            break;
                        case "smtp_port":
                            var smtp_port = talsaroXmlNodeReader.ReadString();
                            int smptInt = 0;
                            // A bad smtp_port stores 0. The other server fields are kept as raw
                            // text.
                            int.TryParse(smtp_port, out smptInt);
                            projectConfig.mailServer.SmtpPort = smptInt;
                            break;
                        case "encrypt_method":
                            projectConfig.mailServer.EncryptMethod = talsaroXmlNodeReader.ReadString();
                            break;
                        case "login_user":
                            projectConfig.mailServer.LoginUser = talsaroXmlNodeReader.ReadString();
                            break;
                        case "login_password":
                            projectConfig.mailServer.LoginPassword = talsaroXmlNodeReader.ReadString();
                            break;
                        case "mail_from":
                            projectConfig.mailServer.MailFrom = talsaroXmlNodeReader.ReadString();
                            break;
                    }
                }
                else
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (talsaroXmlNodeReader.LocalName.Equals("mail_server"))
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// メールアドレスグループ読込み
        /// </summary>
        /// <param name="projectConfig"></param>
        private void ReadMailAddrerssGroup(ProjectConfig projectConfig)
        {
            var strSeqId = talsaroXmlNodeReader.GetAttribute("sequential_id");
            int seqId = 0;
            // The group sequence id is read before the empty-element check, so it is stored even
            // for an empty mail_addr_groups element. A bad value stores 0.
            int.TryParse(strSeqId, out seqId);
            projectConfig.MailAddrGroupSequentialId = seqId;

            if (talsaroXmlNodeReader.IsEmptyElement)
            {
                return;
            }

            // 現在読み込み中のメールアドレスグループのインデックス  -1で無効値を設定
            int curMailaddrIndex = -1;

            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                {
                    string localName = talsaroXmlNodeReader.LocalName;
                    switch (localName)
                    {
                        case "mail_addr_group":
                            // Reset first, so that name and mail_addr under a group whose id is
                            // missing, non-numeric or negative are skipped instead of overwriting
                            // the previous group.
                            curMailaddrIndex = -1;
                            string tmp = talsaroXmlNodeReader.GetAttribute("id");

                            int id = 0;
                            if (!int.TryParse(tmp, out id))
                            {
                                break;
                            }

                            if (id < 0)
                            {
                                break;
                            }

                            ProjectConfig.MailAddrGroup mailAddrGroupinfo = new ProjectConfig.MailAddrGroup();
                            mailAddrGroupinfo.Id = id;
                            projectConfig.mailAddrGroups.Add(mailAddrGroupinfo);
                            // Groups are appended in file order and addressed by list position.
                            // The id is stored, but duplicate ids are not merged.
                            curMailaddrIndex = projectConfig.mailAddrGroups.Count - 1;
                            break;

                        case "name":
                            if (curMailaddrIndex < 0)
                            {
                                break;
                            }

                            // name and mail_addr apply to the most recent valid group. A second
                            // name element for the same group replaces the first.
                            projectConfig.mailAddrGroups[curMailaddrIndex].Name = talsaroXmlNodeReader.ReadString();
                            break;

                        case "mail_addr":
                            if (curMailaddrIndex < 0) break;

                            projectConfig.mailAddrGroups[curMailaddrIndex].MailAddr = talsaroXmlNodeReader.ReadString();
                            break;
                    }
                }
                else
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (talsaroXmlNodeReader.LocalName.Equals("mail_addr_groups"))
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// メール書式設定読込み
        /// </summary>
        /// <param name="projectConfig"></param>
        private void ReadMailFormats(ProjectConfig projectConfig)
        {
            var strSeqId = talsaroXmlNodeReader.GetAttribute("sequential_id");
            int seqId = 0;
            int.TryParse(strSeqId, out seqId);
            // Same pattern as the address groups: the sequence id is stored first, then each
            // mail_format with a valid non-negative id is appended, and its children fill the last
            // entry.
            projectConfig.MailFormatSequentialId = seqId;

            if (talsaroXmlNodeReader.IsEmptyElement)
            {
                return;
            }

            int curMailformatIndex = -1;

            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                {
                    string localName = talsaroXmlNodeReader.LocalName;
                    switch (localName)
                    {
                        case "mail_format":
                            // Title, recipients, subject and body that appear before any valid
                            // mail_format are ignored, through the -1 index.
                            curMailformatIndex = -1;
                            string tmp = talsaroXmlNodeReader.GetAttribute("id");

                            int id = 0;
                            if (!int.TryParse(tmp, out id))
                            {
                                break;
                            }

                            if (id < 0)
                            {
                                break;
                            }

                            ProjectConfig.MailFormat mailFormatinfo = new ProjectConfig.MailFormat();
                            mailFormatinfo.Id = id;
                            projectConfig.mailFormats.Add(mailFormatinfo);
                            curMailformatIndex = projectConfig.mailFormats.Count - 1;
                            break;

                        case "title":
                            if (curMailformatIndex < 0)
                            {
                                break;
                            }

                            projectConfig.mailFormats[curMailformatIndex].Title = talsaroXmlNodeReader.ReadString();
                            break;

                        case "mail_to":
                            if (curMailformatIndex < 0)
                            {
                                break;
                            }

                            projectConfig.mailFormats[curMailformatIndex].MailTo = talsaroXmlNodeReader.ReadString();
                            break;

                        case "mail_cc":
                            if (curMailformatIndex < 0)
                            {
                                break;
                            }

                            projectConfig.mailFormats[curMailformatIndex].MailCc = talsaroXmlNodeReader.ReadString();
                            break;

                        case "mail_bcc":
                            if (curMailformatIndex < 0)
                            {
                                break;
                            }

                            projectConfig.mailFormats[curMailformatIndex].MailBcc = talsaroXmlNodeReader.ReadString();
                            break;

                        case "mail_subject":
                            if (curMailformatIndex < 0)
                            {
                                break;
                            }

                            projectConfig.mailFormats[curMailformatIndex].MailSubject = talsaroXmlNodeReader.ReadString();
                            break;

                        case "mail_body":
                            if (curMailformatIndex < 0)
                            {
                                break;
                            }

                            projectConfig.mailFormats[curMailformatIndex].MailBody = talsaroXmlNodeReader.ReadString();
                            break;
                    }
                }
                else
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (talsaroXmlNodeReader.LocalName.Equals("mail_formats"))
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 常設表示灯設定読込み
        /// </summary>
        /// <param name="config">表示灯設定</param>
        private bool ReadLiveCheckToolSetting(PatliteConfig config)
        {
            // nKind and nInterval persist from one check element to the next and into case
            // elements. A case uses the kind of the last check read, so each check has to precede
            // its cases, and a check without kind or interval reuses the previous values.
            Define.PATLITE_CHECK_KIND nKind = Define.PATLITE_CHECK_KIND.SERVER_CHECK;
            int nInterval = 0;

            // 出力対象動作状態の出力情報を初期化
            config.ClearCheckInfo();
            // Earlier check and output entries are cleared, so reading again does not append to
            // the old data.
            config.PatliteOutputs.Clear();

            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element && talsaroXmlNodeReader.LocalName.Equals("check"))
                {
                    while (talsaroXmlNodeReader.Read())
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                        {
                            switch (talsaroXmlNodeReader.LocalName)
                            {
                                case "kind":
                                    var kind = talsaroXmlNodeReader.ReadString();
                                    nKind = (Define.PATLITE_CHECK_KIND)Enum.Parse(typeof(Define.PATLITE_CHECK_KIND), kind);
                                    break;
                                case "interval":
                                    // Convert.ToInt32 throws on an empty interval. There is no
                                    // catch in this method, so the caller's catch handles it.
                                    nInterval = System.Convert.ToInt32(talsaroXmlNodeReader.ReadString());
                                    break;
                            }
                        }
                        else if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("check"))
                            {
                                // 出力対象動作状態の出力情報を読み出した動作状態に格納
                                config.AddCheckInfo(nKind, nInterval);
                                break;
                            }
                        }
                    }
                }
                else if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element && talsaroXmlNodeReader.LocalName.Equals("case")) // 表示灯出力情報読込み
                {
                    // Each case element becomes one output entry, tagged with the current check
                    // kind.
                    this.ReadPatliteOutput(config, nKind);
                }
                else if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element && talsaroXmlNodeReader.LocalName.Equals("interval")) // 値出力間隔時間
                {
                    // This is the top-level output interval. It is separate from the interval
                    // inside check, which the nested loop has already consumed.
                    config.PatliteInterval = System.Convert.ToInt32(talsaroXmlNodeReader.ReadString());
                }
                else if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element && talsaroXmlNodeReader.LocalName.Equals("patlite"))
                {
                    // This nested element's name, ipaddress and port children are read in their
                    // own loop until its end tag. A missing or non-numeric port throws.
                    while (talsaroXmlNodeReader.Read())
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                        {
                            switch (talsaroXmlNodeReader.LocalName)
                            {
                                case "name":
                                    config.PatliteName = talsaroXmlNodeReader.ReadString();
                                    break;
                                case "ipaddress":
                                    config.PatliteHostName = talsaroXmlNodeReader.ReadString();
                                    break;
                                case "port":
                                    config.PatlitePortNo = System.Convert.ToInt32(talsaroXmlNodeReader.ReadString());
                                    break;
                            }
                        }
                        else if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement && talsaroXmlNodeReader.LocalName.Equals("patlite"))
                        {
                            break;
                        }
                    }
                }
                else if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element && talsaroXmlNodeReader.LocalName.Equals("delayed_start"))
                {
                    config.PatliteDelayTime = System.Convert.ToInt32(talsaroXmlNodeReader.ReadString());
                }
                else if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement && talsaroXmlNodeReader.LocalName.Equals("system"))
                {
                    // Only the closing system tag ends the loop, and the method then returns true.
                    // Exceptions propagate to the caller because there is no catch here.
                    break;
                }
            }

            return true;
        }

        /// <summary>
        /// 表示灯出力情報読込み
        /// </summary>
        /// <param name="config">表示灯設定</param>
        /// <param name="kind">表示灯動作状態</param>
        private void ReadPatliteOutput(PatliteConfig config, Define.PATLITE_CHECK_KIND kind)
        {
            // Color, light and buzzer default to NOCHANGE, OFF and OFF when their elements are
            // absent. status has no real default, because the attribute is always parsed.
            Define.PATLITE_STATUS nStatus = Define.PATLITE_STATUS.ERROR;
            Define.PATLITE_COLOR nColor = Define.PATLITE_COLOR.NOCHANGE;
            Define.PATLITE_LIGHT nLight = Define.PATLITE_LIGHT.OFF;
            Define.PATLITE_BUZZER nBuzzer = Define.PATLITE_BUZZER.OFF;

            string strStatus = talsaroXmlNodeReader.GetAttribute("status");
            // The status attribute is required: a missing or unknown value makes Enum.Parse throw
            // before any child is read.
            nStatus = (Define.PATLITE_STATUS)Enum.Parse(typeof(Define.PATLITE_STATUS), strStatus);
            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                {
                    switch (talsaroXmlNodeReader.LocalName)
                    {
                        case "color":
                            string color = talsaroXmlNodeReader.ReadString();
                            nColor = (Define.PATLITE_COLOR)Enum.Parse(typeof(Define.PATLITE_COLOR), color);
                            break;
                        case "light":
                            string light = talsaroXmlNodeReader.ReadString();
                            nLight = (Define.PATLITE_LIGHT)Enum.Parse(typeof(Define.PATLITE_LIGHT), light);
                            break;
                        case "buzzer":
                            string buzzer = talsaroXmlNodeReader.ReadString();
                            nBuzzer = (Define.PATLITE_BUZZER)Enum.Parse(typeof(Define.PATLITE_BUZZER), buzzer);
                            break;
                    }
                }
                else if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                {
                    if (talsaroXmlNodeReader.LocalName.Equals("case"))
                    {
                        // 動作状態・表示灯出力情報を表示灯設定に登録
                        PatliteOutput output = new PatliteOutput();
                        output.CheckKind = kind;
                        output.PatliteSatatus = nStatus;
                        output.PatliteColor = nColor;
                        output.PatliteLight = nLight;
                        output.PatliteBuzzer = nBuzzer;
                        // The entry is built only at the closing case tag, so a parse failure
                        // inside the case never yields a partial entry.
                        config.PatliteOutputs.Add(output);

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// クラウド設定読み込み
        /// </summary>
        /// <param name="projectConfig"></param>
        private void ReadCloudSetting(ProjectConfig projectConfig)
        {
            if (talsaroXmlNodeReader.IsEmptyElement)
            {
                return;
            }

            // readingPath records which parent element was just opened, so connect_string and
            // target_folder are taken only in the right place. For example, the connect setting
            // element followed by device_setting sets the nested path, and connect_string is then
            // accepted.
            string readingPath = string.Empty;

            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                {
                    switch (talsaroXmlNodeReader.LocalName)
                    {
                        case "azure_connect_setting":
                            readingPath = "azure_connect_setting";
                            break;
                        case "device_setting":
                            if ("azure_connect_setting" != readingPath)
                            {
                                break;
                            }
                            readingPath = "azure_connect_setting/device_setting";
                            break;
                        case "connect_string":
                            // 全体入れ子構造が "project/cloud_setting/azure_connect_setting/device_setting" になっていないと
                            // タグ名が同じ別タグの文字列を読み込んでしまうため、識別文字列を見て処理を振り分ける
                            if ("azure_connect_setting/device_setting" == readingPath)
                            {
                                projectConfig.AzureDeviceConnetSetting = talsaroXmlNodeReader.ReadString();
                            }
                            // The path is cleared once connect_string is seen, whether or not its
                            // text was accepted. A second connect_string therefore needs its
                            // parent elements again.
                            readingPath = string.Empty;
                            break;
                        // --- クラウドに登録するデータの収集対象登録に使う入れ子構造 ---
                        case "src_regist_target":
                            // クラウド登録対象 属性(0) specify_group から読み込み
                            var strSpecifyGroup = talsaroXmlNodeReader.GetAttribute(0);
                            bool specifyGroup = false;
                            // specify_group is attribute 0 and has to read "true" or "false";
                            // anything else leaves CloudSpecifyGroup false.
                            bool.TryParse(strSpecifyGroup, out specifyGroup);
                            projectConfig.CloudSpecifyGroup = specifyGroup;
                            this.ReadCloudRegistTargets(projectConfig);
                            break;
                        // --- クラウドのデータの保存先フォルダ設定に使う入れ子構造 ---
                        case "dst_regist_target":
                            readingPath = "dst_regist_target";
                            break;
                        case "target_folder":
                            if ("dst_regist_target" == readingPath)
                            {
                                projectConfig.CloudTargetFolder = talsaroXmlNodeReader.ReadString();
                            }
                            readingPath = string.Empty;
                            break;
                        case "auto_delete":
                            // Attributes are positional: 0 is the delete mode, 1 the storage size
                            // and 2 the keep days.
                            var strAutoDeleteMode =             talsaroXmlNodeReader.GetAttribute(0);
                            var strAutoDeleteStorageSize =      talsaroXmlNodeReader.GetAttribute(1);
                            var strAutoDeleteKeepDays =         talsaroXmlNodeReader.GetAttribute(2);
                            // 削除方法の読み込み
                            int tmpIntAutoDeleteMode = -1;
                            if (int.TryParse(strAutoDeleteMode, out tmpIntAutoDeleteMode))
                            {
                                // Each value is applied only if it parses and lies in range: mode
                                // 0 or 1, storage size 1 to 10240, keep days 1 to 999. For
                                // example, keep days "1000" leaves the existing
                                // CloudAutoDeleteKeepDays.
                                if ((tmpIntAutoDeleteMode == 0) || (1 == tmpIntAutoDeleteMode))
                                {
                                    projectConfig.CloudAutoDeleteMode           = tmpIntAutoDeleteMode;
                                }
                            }
                            // 対象ストレージサイズの読み込み
                            int tmpIntAutoDeleteStorageSize = -1;
                            if (int.TryParse(strAutoDeleteStorageSize, out tmpIntAutoDeleteStorageSize))
                            {
                                if ((0 < tmpIntAutoDeleteStorageSize) && (tmpIntAutoDeleteStorageSize <= 10240))
                                {
                                    projectConfig.CloudAutoDeleteStorageSize    = tmpIntAutoDeleteStorageSize;
                                }
                            }
                            // 保持日数値の読み込み
                            int tmpIntAutoDeleteKeepDays = -1;
                            if (int.TryParse(strAutoDeleteKeepDays, out tmpIntAutoDeleteKeepDays))
                            {
                                if ((0 < tmpIntAutoDeleteKeepDays) && (tmpIntAutoDeleteKeepDays <= 999))
                                {
                                    projectConfig.CloudAutoDeleteKeepDays       = tmpIntAutoDeleteKeepDays;
                                }
                            }
                            break;

                    }
                }
                else
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (talsaroXmlNodeReader.LocalName == "cloud_setting")
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// クラウド登録対象設定読み込み
        /// </summary>
        /// <param name="projectConfig"></param>
        private void ReadCloudRegistTargets(ProjectConfig projectConfig)
        {
            if (talsaroXmlNodeReader.IsEmptyElement)
            {
                return;
            }

            // crts and crtd track the current server and driver, so nested target_driver and
            // target_group entries attach to their parents.
            ProjectConfig.CloudRegistTargetServer crts = null;
            ProjectConfig.CloudRegistTargetDriver crtd = null;

            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                {
                    switch (talsaroXmlNodeReader.LocalName)
                    {
                        case "target_server":
                            // 該当サーバ取得 属性(0) id
                            var strServerId = talsaroXmlNodeReader.GetAttribute(0);
                            int tmpServerId = -1;
                            if (int.TryParse(strServerId, out tmpServerId))
                            {
                                // 対象サーバ接続情報クラスのインスタンスを生成
                                crts = new ProjectConfig.CloudRegistTargetServer();
                                crts.ServerId = tmpServerId;
                                // 対象サーバ接続情報クラスのインスタンスを収集対象登録情報の対象情報配列に追加
                                projectConfig.CloudRegistTargets.Add(crts);
                            }
                            else
                            {
                                // A server with a non-numeric id is dropped and crts is cleared,
                                // so its drivers and groups are not attached anywhere.
                                crts = null;
                            }
                            break;
                        case "target_driver":
                            // 該当ドライバ取得
                            var strDriverId = talsaroXmlNodeReader.GetAttribute(0);
                            int tmpDriverId = -1;
                            if (int.TryParse(strDriverId, out tmpDriverId))
                            {
                                // A driver is attached only under a valid server. Under a dropped
                                // server no driver is created, and crtd keeps its previous value.
                                if (crts != null)
                                {
                                    // 対象ドライバクラスのインスタンスを生成
                                    crtd = new ProjectConfig.CloudRegistTargetDriver();
                                    crtd.DriverId = tmpDriverId;
                                    // 対象ドライバクラスのインスタンスを対象サーバ接続情報の情報配列に追加
                                    crts.Drivers.Add(crtd);
                                }
                            }
                            else
                            {
                                crtd = null;
                            }
                            break;
                        case "target_group":
                            // 該当グループ取得
                            var strGroupId = talsaroXmlNodeReader.GetAttribute(0);
                            int tmpGroupId = -1;
                            if (int.TryParse(strGroupId, out tmpGroupId))
                            {
                                if (crts != null)
                                {
                                    // A group is attached only when both a current server and a
                                    // current driver exist.
                                    if (crtd != null)
                                    {
                                        // グループインスタンス生成
                                        ProjectConfig.CloudRegistTargetGroup crtg = new ProjectConfig.CloudRegistTargetGroup();
                                        crtg.GroupId = tmpGroupId;
                                        // 対象グループクラスのインスタンスを対象ドライバ接続情報の情報配列に追加
                                        crtd.Groups.Add(crtg);
                                    }
                                }
                            }
                            break;
                    }
                }
                else
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (talsaroXmlNodeReader.LocalName == "src_regist_target")
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ビット演算子から変換可能演算子に変換
        /// <para>本メソッドでの変換ルールは内容をご確認ください</para>
        /// </summary>
        /// <param name="type">演算子</param>
        /// <param name="value">所属値</param>
        /// <param name="convType">変換後演算子</param>
        /// <param name="convValue">変換後所属値</param>
        /// <returns></returns>
        private bool ConvertBitOperator(string type, long value, out string convType, out long convValue)
        {
            // Rewrites an operator on a BIT signal into EQ, or keeps it, depending on the compared
            // value. Traces: ("GT", 0) gives EQ with 1, ("LE", 0) gives EQ with 0, ("GE", 1) gives
            // EQ with 1, ("LT", 1) gives EQ with 0, and ("EQ", 0) stays EQ with 0.
            bool result = false;

            // 変換後の値設定
            convType = type;
            // The outputs start as copies of the inputs, so operators accepted without rewriting
            // come back unchanged along with their value.
            convValue = value;

            // ビットの値から演算子に変換
            if ((value) == 0) // ビット値 = OFF
            {
                switch (type)
                {
                    case "GT": // 左辺値 > 右辺値 (ON ⇒ OFF に変換が発生しているタイミングを検出する) 左辺値 == ON, 右辺値 == OFF
                        result = true;
                        convType = "EQ";
                        convValue = 1;
                        break;

                    case "LE": // 左辺値 <= 右辺値 (ON ⇒ OFF に変更したら収集停止させる) 左辺値 == ON, 右辺値 == OFF
                        result = true;
                        convType = "EQ";
                        convValue = 0;
                        break;

                    case "EQ":  // 左辺値 = 右辺値 (表示的には等価条件だけど値的には 左辺値 == OFF かを検出している)
                    case "NE":  // 左辺値 ～= 右辺値 (表示的には非等価条件だけど値的には 左辺値 == ON かを検出している)
                        result = true;
                        break;
                }
            }
            else if ((value) == 1) // ビット値 = ON
            {
                switch (type)
                {
                    case "GE": // 左辺値 >= 右辺値 (OFF ⇒ ON に変更したら収集開始させる) 左辺値 == ON, 右辺値 == OFF
                        result = true;
                        convType = "EQ";
                        convValue = 1;
                        break;

                    case "LT": // 左辺値 < 右辺値 (OFF ⇒ ON に変更したら収集停止させる) 左辺値 == ON, 右辺値 == OFF
                        result = true;
                        convType = "EQ";
                        convValue = 0;
                        break;

                    case "EQ":  // 左辺値 = 右辺値 (表示的には等価条件だけど値的には 左辺値 != OFF かを検出している)
                    case "NE":  // 左辺値 ～= 右辺値 (表示的には等価条件だけど値的には  左辺値 != ON かを検出している)
                    case "RE":  // 左辺値 = ↑(前周期 左辺値==OFF and 現周期 左辺値==ON)
                    case "FE":  // 左辺値 = ↓(前周期 左辺値==ON and 現周期 左辺値==OFF)
                        result = true;
                        break;
                }
            }

            // 演算子のデフォルトは無効な演算子
            if (!result)
            {
                // Every unmatched combination returns false with operator NA and the original
                // value. This covers any value other than 0 or 1, such as ("GT", 2), and pairs
                // such as ("RE", 0).
                convType = "NA";
            }

            return result;
        }

        /// <summary>
        /// 制御文字置換
        /// </summary>
        /// <param name="chkStr">対象文字列</param>
        /// <returns>置換後の文字列</returns>
        private string ReplaceControlCode(string chkStr)
        {
            // The string is replaced through the ref parameter and then returned, so callers
            // assign the result back to the property they read it from.
            ControlCharsUtil.ReplaceAsciiControlChars(ref chkStr, true);
            return chkStr;
        }

        /// <summary>
        /// Tmpds設定読み込み
        /// </summary>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadTmpdsConfig()
        {
            bool result = false;
            try
            {
                // A fresh TmpdsConfig is created on each call; an exception sets it back to null.
                tmpdsConfig = new TmpdsConfig();
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        string localName = talsaroXmlNodeReader.LocalName;
                        switch (localName)
                        {
                            // plcs is the only child handled here. A false from ReadPlcConfig is
                            // turned into an exception, so the catch below clears tmpdsConfig.
                            case "plcs":
                                // PLC設定読み込み
                                if (this.ReadPlcConfig(tmpdsConfig) == false)
                                {
                                    throw new Exception("");
                                }
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("tmpds"))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The tmpds readers log the stack trace as well as the message, while the project
                // readers log only the message.
                LogWriter.Error(e.StackTrace);
                LogWriter.Error(e.Message);
                tmpdsConfig = null;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// PLC設定読み込み
        /// </summary>
        /// <param name="tmpdsConfig"></param>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadPlcConfig(TmpdsConfig tmpdsConfig)
        {
            bool result = false;
            // pc is the PLC being built between its start and end tags, and dc is the driver most
            // recently created under it.
            PlcConfig pc = null;
            DriverConfig dc = null;
            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        string localName = talsaroXmlNodeReader.LocalName;
                        switch (localName)
                        {
                            // Each plc element gets a new PlcConfig tied to tmpdsConfig, and the
                            // later cases write into it.
                            case "plc":
                                // PLCインスタンス生成
                                pc = new PlcConfig(tmpdsConfig);
                                break;
                            case "contoller_number":
                                // コントローラ番号
                                string controllerNumber = talsaroXmlNodeReader.ReadString();
                                // The element is spelled contoller_number in the file format, and
                                // the case label has to match it exactly.
                                pc.ControllerNumber = Convert.ToInt32(controllerNumber);
                                break;
                            case "driver":
                                // ドライバの種類取得
                                string type = talsaroXmlNodeReader.GetAttribute(0);
                                // In this layout the driver type is attribute 0, unlike the
                                // project layout, where it is attribute 1 after the id.
                                Define.PLC_DRIVER_TYPE parseType = (Define.PLC_DRIVER_TYPE)Enum.Parse(typeof(Define.PLC_DRIVER_TYPE), type);
                                switch (parseType)
                                {
                                    case Define.PLC_DRIVER_TYPE.CUNIT:
                                        // CUNIT and unlisted types create no driver here. Their
                                        // child elements then pass through this loop's switch.
                                        break;
                                    case Define.PLC_DRIVER_TYPE.EZPARTS:
                                        // EZパーツドライバ生成
                                        dc = new TmpdsEZPartsDriverConfig(pc);
                                        // The project-file EZParts and PC readers are reused here;
                                        // they stop at the closing driver tag. A false result
                                        // aborts the PLC read immediately, without logging.
                                        dc.DriverType = parseType;
                                        // EZパーツドライバ定義読み込み
                                        if (ReadEZPartsDefine(dc) == false)
                                        {
                                            return false;
                                        }
                                        // The driver is added only after its definition has been
                                        // read successfully.
                                        pc.AddDriverList(dc);
                                        break;
                                    case Define.PLC_DRIVER_TYPE.PC:
                                        // PCドライバ生成
                                        dc = new TmpdsPcDriverConfig(pc);
                                        dc.DriverType = parseType;
                                        // PCドライバ定義読み込み
                                        if (ReadPcDefine(dc) == false)
                                        {
                                            return false;
                                        }
                                        pc.AddDriverList(dc);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case "auto_collect":
                            {
                                var autoCollect = talsaroXmlNodeReader.ReadString();
                                // Only "1" enables automatic collection.
                                if ("1" == autoCollect)
                                {
                                    pc.IsAutoCollect = true;
                                }
                                else
                                {
                                    pc.IsAutoCollect = false;
                                }
                                break;
                            }
                            case "signals":
                                string signalId;
                                // シグナルシーケンシャルID
                                if (talsaroXmlNodeReader.AttributeCount > 0)
                                {
                                    // When signals has no sequence attribute, SequentialSignalId
                                    // is reset to 0 rather than kept.
                                    signalId = talsaroXmlNodeReader.GetAttribute(0);
                                    pc.SequentialSignalId = Convert.ToInt32(signalId);
                                }
                                else
                                {
                                    pc.SequentialSignalId = 0;
                                }

                                // シグナル配下のタグ情報読み込み
                                if (ReadTmpdsSignalDefine(pc) == false)
                                {
                                    return false;
                                }
                                break;
                            // PLC groups resolve their packet signals against this PLC's signals,
                            // so signals has to come before groups in the plc element.
                            case "groups":
                                // PLCグループ定義読み込み
                                if (ReadPlcGroupDefine(pc) == false)
                                {
                                    return false;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Only the closing plcs tag ends the section successfully. At each closing
                        // plc tag the PLC is stored in tmpdsConfig.PlcConfig, so with several plc
                        // elements the last one wins.
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("plcs"))
                            {
                                result = true;
                                break;
                            }
                            else if (talsaroXmlNodeReader.LocalName.Equals("plc"))
                            {
                                // TmpdsConfig設定
                                tmpdsConfig.PlcConfig = pc;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.StackTrace);
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// PLCグループ定義読み込み
        /// </summary>
        /// <param name="plcConfig"></param>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadPlcGroupDefine(PlcConfig plcConfig)
        {
            bool result = false;
            TmpdsGroupConfig gc = null;

            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        switch (talsaroXmlNodeReader.LocalName)
                        {
                            // Attribute 0 is the group type, kept as text, and attribute 1 the
                            // cycle, which must be numeric. Index comes from TmpdsGroupList.Count
                            // before the group is added at its end tag.
                            case "group":
                                // グループインスタンスの生成
                                var type = talsaroXmlNodeReader.GetAttribute(0);
                                var strCycle = talsaroXmlNodeReader.GetAttribute(1);
                                gc = new TmpdsGroupConfig(plcConfig);

                                // INDEX値の設定
                                gc.Index = plcConfig.TmpdsGroupList.Count;

                                // グループタイプ
                                gc.GroupType = type;

                                // 周期
                                gc.Cycle = Convert.ToInt32(strCycle);
                                break;
                            case "packets":
                                // A failure inside packets aborts the group read at once with
                                // false.
                                if (ReadPacketDefine(gc) == false)
                                {
                                    return false;
                                }
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("groups"))
                            {
                                result = true;
                                break;
                            }
                            else if (talsaroXmlNodeReader.LocalName.Equals("group"))
                            {
                                // PLCにグループインスタンスを追加
                                plcConfig.AddTmpdsGroupList(gc);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.StackTrace);
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// PLCパケット定義読み込み
        /// </summary>
        /// <param name="plcGroupConfig"></param>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadPacketDefine(TmpdsGroupConfig plcGroupConfig)
        {
            bool result = false;
            TmpdsPacketConfig pc = null;

            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        string id;
                        string buf;
                        string localName = talsaroXmlNodeReader.LocalName;
                        switch (localName)
                        {
                            case "packet":
                                // Attributes 0, 1 and 2 are the packet id, the effective flag ("1"
                                // only) and the packet size.
                                id = talsaroXmlNodeReader.GetAttribute(0);
                                pc = new TmpdsPacketConfig(plcGroupConfig);
                                // パケットID
                                pc.PacketID = Convert.ToInt32(id);
                                // 有効可能グループ
                                buf = talsaroXmlNodeReader.GetAttribute(1);
                                if (buf.Equals("1")) { pc.IsEffectiveGroup = true; }
                                else { pc.IsEffectiveGroup = false; }
                                buf = talsaroXmlNodeReader.GetAttribute(2);
                                // パケットサイズ
                                pc.PacketSize = Convert.ToInt32(buf);
                                break;
                            case "comment":
                                string comment;
                                // コメント
                                comment = talsaroXmlNodeReader.ReadString();
                                // Packet comments are stored without control-character
                                // replacement.
                                pc.Comment = comment;
                                break;
                            case "dest_addr":
                                string destAddr;
                                // 宛先ホスト
                                destAddr = talsaroXmlNodeReader.ReadString();
                                pc.DestAddr = destAddr;
                                break;
                            case "dest_port":
                                string destPort;
                                // 宛先ポート番号
                                destPort = talsaroXmlNodeReader.ReadString();
                                // dest_port must be numeric; dest_addr is kept as text.
                                pc.DestPort = Convert.ToInt32(destPort);
                                break;
                            case "signals":
                                // 収集シグナル情報設定
                                while (talsaroXmlNodeReader.Read())
                                {
                                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                                    {
                                        if (talsaroXmlNodeReader.LocalName.Equals("collect"))
                                        {
                                            id = talsaroXmlNodeReader.GetAttribute(0);
                                            // Collect ids are looked up among the parent PLC's
                                            // signals and cast to TmpdsSignalConfig. An unknown id
                                            // is skipped, while a signal that AddPacketSignal
                                            // rejects ends the packets read with false.
                                            int collectId = Convert.ToInt32(id);

                                            // 収集対象シグナル設定取得
                                            TmpdsSignalConfig tsc = (TmpdsSignalConfig)plcGroupConfig.ParentPlcConfig.GetSignalConfig(collectId);
                                            if (tsc != null)
                                            {
                                                if ((pc.AddPacketSignal(ref tsc)) == false)
                                                {
                                                    return false;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                                        {
                                            if (talsaroXmlNodeReader.LocalName.Equals("signals"))
                                            {
                                                // 収集シグナル情報
                                                break;
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("packets"))
                            {
                                result = true;
                                break;
                            }
                            else if (talsaroXmlNodeReader.LocalName.Equals("packet"))
                            {
                                // The packet is added to its group at its end tag, once its signal
                                // list is complete.
                                plcGroupConfig.AddPacketList(pc);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.StackTrace);
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// シグナル定義読み込み
        /// </summary>
        /// <param name="driverConfig"></param>
        /// <returns>true:成功　false:失敗</returns>
        private bool ReadTmpdsSignalDefine(DriverConfig driverConfig)
        {
            bool result = false;
            TmpdsSignalConfig tsc = null;

            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                    {
                        string id;
                        string buf;
                        string localName = talsaroXmlNodeReader.LocalName;
                        switch (localName)
                        {
                            case "signal":
                                // シグナルインスタンス
                                id = talsaroXmlNodeReader.GetAttribute(0);
                                // Attribute 1 is parsed by Convert.ToBoolean, which accepts only
                                // "True" or "False" in any letter case. "1" throws and ends the
                                // signals read.
                                buf = talsaroXmlNodeReader.GetAttribute(1);
                                // driverConfig has to be a PlcConfig, because the new signal is
                                // constructed with it as its owner. ReadPlcConfig passes the
                                // current PLC.
                                tsc = new TmpdsSignalConfig((PlcConfig)driverConfig);
                                // シグナルID
                                tsc.SignalID = Convert.ToInt32(id);
                                // グループ使用フラグ
                                tsc.GroupUse = Convert.ToBoolean(buf);
                                break;
                            case "name":
                                string signalName;
                                // シグナル名
                                signalName = talsaroXmlNodeReader.ReadString();
                                tsc.SignalName = signalName;
                                tsc.SignalName = this.ReplaceControlCode(tsc.SignalName);
                                break;
                            case "addr":
                                string DeviceAddress;
                                // シグナルアドレス
                                DeviceAddress = talsaroXmlNodeReader.ReadString();
                                tsc.DeviceAddress = DeviceAddress;
                                break;
                            case "datatype":
                                // データタイプ
                                var type = talsaroXmlNodeReader.ReadString();
                                // The data type must name a TMPDS_SIGNAL_DATA_TYPE member; the
                                // original text is kept as well.
                                tsc.DataType = (Define.TMPDS_SIGNAL_DATA_TYPE)Enum.Parse(typeof(Define.TMPDS_SIGNAL_DATA_TYPE), type);
                                tsc.DataTypeString = type;
                                break;
                            case "stringlen":
                                // 文字列長
                                var strStringLength = talsaroXmlNodeReader.ReadString();
                                if (strStringLength == "")
                                {
                                    // An empty stringlen leaves the default length.
                                    break;
                                }
                                tsc.StringLength = Convert.ToInt32(strStringLength);
                                break;
                        }
                    }
                    else
                    {
                        if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (talsaroXmlNodeReader.LocalName.Equals("signals"))
                            {
                                result = true;
                                break;
                            }
                            else if (talsaroXmlNodeReader.LocalName.Equals("signal"))
                            {
                                // Each signal is added to the PLC at its own end tag.
                                driverConfig.AddSignalList(tsc);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.StackTrace);
                LogWriter.Error(e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 表示灯設定読込み
        /// </summary>
        /// <param name="file">XMLファイルパス</param>
        /// <param name="config">表示灯設定インスタンス</param>
        /// <returns></returns>
        public bool ReadPatliteConfig(string file, PatliteConfig config)
        {
            bool result = false;
            // The file is opened outside the try block, so a missing or locked file throws to the
            // caller instead of returning false.
            using (FileStream fs = new FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
            {
                // Loading replaces whatever document this instance held before.
                talsaroDocument.Load(fs);
            }
            // A new reader rooted at the system element replaces the field, so every helper called
            // from here reads this file.
            talsaroXmlNodeReader = new XmlNodeReader(talsaroDocument.SelectSingleNode("system"));
            try
            {
                while (talsaroXmlNodeReader.Read())
                {
                    if (talsaroXmlNodeReader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        // The first element is the system root itself. ReadLiveCheckToolSetting
                        // then consumes everything up to the closing system tag.
                        if (talsaroXmlNodeReader.Name.Equals("system"))
                        {
                            // 表示灯設定の読込み
                            result = this.ReadLiveCheckToolSetting(config);  // 常設表示灯出力設定読込み
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Parse errors are logged, and result stays false unless the settings were already
                // read. The reader is closed in either case.
                LogWriter.Error(e.Message);
                LogWriter.Error(e.StackTrace);
            }
            finally
            {
                talsaroXmlNodeReader.Close();
            }

            return result;
        }

        /// <summary>
        /// 多状態グラフ読み込み
        /// </summary>
        /// <param name="alarmConfig">アラーム設定</param>
        private void ReadMultiGraph(AlarmConfig alarmConfig)
        {
            // Writes into alarmConfig.BaseGraphInfo. band_info replaces that object, so band_info
            // has to come before multi_graph, or the max and min graphs are lost.
            while (talsaroXmlNodeReader.Read())
            {
                if (talsaroXmlNodeReader.NodeType == XmlNodeType.Element)
                {
                    switch (talsaroXmlNodeReader.LocalName)
                    {
                        case "max_graph":
                            // ReadGraphData reads the plot attributes of the max_graph or
                            // min_graph element itself, without moving the reader.
                            alarmConfig.BaseGraphInfo.MultiGraph.MaxGraph = this.ReadGraphData();
                            break;
                        case "min_graph":
                            alarmConfig.BaseGraphInfo.MultiGraph.MinGraph = this.ReadGraphData();
                            break;
                    }
                }
                else
                {
                    if (talsaroXmlNodeReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (talsaroXmlNodeReader.LocalName.Equals("multi_graph"))
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 過去波形データ情報を XML から読み込む
        /// </summary>
        /// <returns> 過去波形データインスタンス </returns>
        private GraphData ReadGraphData()
        {
            GraphData graphData = new GraphData();

            // 過去波形データ
            var strPlotReal = talsaroXmlNodeReader.GetAttribute("plot_real");
            // plot_real is required. It is split on commas, and entries that do not parse as
            // doubles in the current culture are dropped; for example "1.5,x,2" gives PlotData
            // [1.5, 2] and PlotNum 2.
            var strNowPlot = strPlotReal.Split(',');
            graphData.PlotData = new List<double>();
            foreach (var cellData in strNowPlot)
            {
                double tmpData;
                if (double.TryParse(cellData, out tmpData))
                {
                    graphData.PlotData.Add(tmpData);
                }
            }
            graphData.PlotNum = graphData.PlotData.Count;

            // 描画データ文字列
            var plotData = talsaroXmlNodeReader.GetAttribute("plot_data");
            // plot_data is kept as raw text, null when the attribute is absent, and is not checked
            // against PlotData.
            graphData.PlotStr = plotData;

            return graphData;
        }
    }
}
