/*
 * Keeps a device's registration record (auto-delete settings, device id, registered file size,
 * last registration and auto-delete times, zone offset and locale) and stores it as XML in a blob
 * named by FILE_NAME under a storage folder. WriteXml emits a fixed element tree. ReadXml walks
 * that tree back, matching elements by their full slash path and attributes by position, so the
 * two must change together. UploadTalsaroRegistInfo rebuilds the record from the project config,
 * carries over stored values while holding a blob lease, and uploads the result. The static
 * readers return a stored record or its device id.
 */
using Talsaro.App.Common;
using Talsaro.Utility.Log;
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Talsaro.App.DaldaVik
{
    public class TalsaroRegistInfo
    {
        /// <summary>
        /// AutoDeleteMode is a plain int, so its default of 0 equals KeepDays.
        /// </summary>
        public enum EnumAutoDeleteMode
        {
            KeepDays = 0,
            StorageSize = 1
        }
        /// <summary>
        /// Starts with a slash so it can be appended straight to a folder: a folder "proj" gives
        /// the blob path "proj/talsaroregistinfo.xml".
        /// </summary>
        public static readonly string FILE_NAME = "/talsaroregistinfo.xml";

        public int AutoDeleteMode { get; set; }

        public int AutoDeleteStorageSize { get; set; } = 1;

        public int AutoDeleteKeepDays { get; set; } = 1;

        public string DeviceId { get; set; } = string.Empty;

        public int TotalFileSize { get; set; }

        /// <summary>
        /// An empty record starts at the current time, and a successful ReadXml overwrites it.
        /// </summary>
        public DateTime LastRegistDateTime { get; set; } = DateTime.Now;

        /// <summary>
        /// Stays DateTime.MinValue until a record read from storage supplies an auto-delete time.
        /// </summary>
        public DateTime LastAutoDeleteDateTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Standard UTC offset of the local zone, without any daylight-saving shift. It is written
        /// as TimeSpan text such as "09:00:00" and read back with TimeSpan.Parse.
        /// </summary>
        public TimeSpan EnvDateTime { get; set; } = TimeZoneInfo.Local.BaseUtcOffset;

        /// <summary>
        /// Written as both name and LCID, but ReadXml rebuilds it from the LCID alone.
        /// </summary>
        public CultureInfo EnvLocaleInfo { get; set; } = CultureInfo.CurrentUICulture;

        /// <summary>
        /// Leaves every property at its initializer, which makes it the empty target that ReadXml
        /// fills.
        /// </summary>
        public TalsaroRegistInfo()
        {
        }
        /// <summary>
        /// Takes the auto-delete settings and the device id, derived from the Azure connection
        /// setting, from the config, and stamps startDateTime as the last registration.
        /// TotalFileSize stays 0, LastAutoDeleteDateTime stays DateTime.MinValue, and the
        /// environment fields describe the current machine.
        /// </summary>
        public TalsaroRegistInfo(ProjectConfig projectConfig, DateTime startDateTime)
        { 
            AutoDeleteMode = projectConfig.CloudAutoDeleteMode;
            AutoDeleteStorageSize = projectConfig.CloudAutoDeleteStorageSize;
            AutoDeleteKeepDays = projectConfig.CloudAutoDeleteKeepDays;
            DeviceId = CloudDefine.GetCloudDeviceId(projectConfig.AzureDeviceConnetSetting);
            LastRegistDateTime = startDateTime;
        }

        /// <summary>
        /// Writes the record as indented XML without a declaration and returns true; any exception
        /// is logged and returns false. The writer leaves the stream open and positioned after the
        /// XML.
        /// </summary>
        public bool WriteXml(Stream stream)
        {
            bool ret = false;
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            settings.Indent = true;
            settings.IndentChars = "  ";
            try
            {
                // The '/' and ':' in these formats are the culture's date and time separators, and
                // fractional seconds are dropped. ReadXml parses this text with DateTime.Parse, so
                // writer and reader need compatible cultures.
                string strRegistTime = LastRegistDateTime.ToString("yyyy/MM/dd HH:mm:ss");
                string strDelTime = LastAutoDeleteDateTime.ToString("yyyy/MM/dd HH:mm:ss");
                // XmlWriterで書き込みストリームを作る
                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                {
                    // Attribute order inside AutoDelete and TalsaroLanguage must not change,
                    // because ReadXml reads those attributes by index. Element names and nesting
                    // must also match the paths that ReadXml compares.
                    writer.WriteStartElement("TalsaroResistInfo");
                        writer.WriteStartElement("CurrentProject");
                            writer.WriteStartElement("AutoDelete");
                            writer.WriteAttributeString("Mode", AutoDeleteMode.ToString()); // 自動削除有効条件
                            writer.WriteAttributeString("StorageSize", AutoDeleteStorageSize.ToString()); // 自動削除有効（データ容量超過）
                            writer.WriteAttributeString("KeepDays", AutoDeleteKeepDays.ToString());    // 自動削除有効（保存日数超過）
                            writer.WriteEndElement();   // AutoDelete
                        writer.WriteEndElement();   // CurrentProject
                        writer.WriteStartElement("RegistInfo");
                            writer.WriteStartElement("DeviceInfo");
                             writer.WriteAttributeString("DeviceId", DeviceId);    // 登録済みデバイスID
                            writer.WriteEndElement();   // DeviceInfo
                            writer.WriteStartElement("DataInfo");
                            writer.WriteElementString("TotalFileSize", TotalFileSize.ToString());   // 登録済みファイルサイズ
                            writer.WriteEndElement();   // DataInfo
                            writer.WriteStartElement("AccessInfo");
                            writer.WriteElementString("LastRegistDateTime", strRegistTime); // 最終データ登録日時
                            writer.WriteElementString("LastAutoDeleteDateTime", strDelTime);    // 最終自動削除日時
                            writer.WriteEndElement();   // AccessInfo
                            // Environment is nested inside RegistInfo, since RegistInfo closes
                            // only after Environment. ReadXml expects exactly that path.
                            writer.WriteStartElement("Environment");
                            writer.WriteStartElement("DateTime");
                            writer.WriteStartElement("Timezone");   // 環境タイムゾーン
                            writer.WriteAttributeString("UtcOffset", EnvDateTime.ToString());  // 登録済みタイムゾーン
                            writer.WriteEndElement();   // Timezone
                            writer.WriteEndElement();   // DateTime
                            writer.WriteStartElement("LocaleInfo");
                            writer.WriteStartElement("TalsaroLanguage");    // 環境ロケール
                                writer.WriteAttributeString("LangCode", EnvLocaleInfo.Name);    // 登録済みロケール
                                writer.WriteAttributeString("Lcid", EnvLocaleInfo.LCID.ToString());    // 登録済みロケール
                            writer.WriteEndElement();   // TalsaroLanguage
                            writer.WriteEndElement();   // LocaleInfo
                        writer.WriteEndElement();   // Environment
                    writer.WriteEndElement();   // RegistInfo
                    writer.WriteEndElement();   // TalsaroResistInfo
                    writer.Flush();
                }
                ret = true;
            }
            catch(Exception err)
            {
                LogWriter.Error(err.Message);
            }

            return ret;
        }

        /// <summary>
        /// Loads the whole stream, then visits every node under the root while tracking the slash
        /// path of the current element. It returns true only when the root's end tag is reached.
        /// Parse errors, missing attributes and an unknown LCID are logged and return false, but
        /// properties already read keep their new values.
        /// </summary>
        public bool ReadXml(Stream stream)
        {
            bool ret = false;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(stream);
                // Selecting the root by name limits the reader to that element's subtree.
                using (XmlNodeReader reader = new XmlNodeReader(doc.SelectSingleNode("TalsaroResistInfo")))
                {
                    string path = string.Empty;
                    string delimiter = "/";
                    // Starting at Int32.MinValue keeps the first node from trimming the
                    // still-empty path.
                    int iOldDepth = Int32.MinValue;
                    while (reader.Read())
                    {
                        // 階層が同じになるまで上がる
                        if (iOldDepth >= reader.Depth)
                        {
                            // A node no deeper than the previous one drops one segment. Trace: the
                            // root at depth 0 gives "/TalsaroResistInfo". CurrentProject at depth
                            // 1 and the self-closing AutoDelete at depth 2 extend the path. The
                            // end tag of CurrentProject at depth 1 trims it back to
                            // "/TalsaroResistInfo/CurrentProject". RegistInfo at depth 1 trims
                            // once more before appending, which gives
                            // "/TalsaroResistInfo/RegistInfo".
                            path = path.Substring(0, path.LastIndexOf(delimiter));
                        }

                        iOldDepth = reader.Depth;
                        // Elementの時だけ中身をぼちぼち見る。それ以外だったら、単に</XML終了>でReadループ終了してるので何もしない。
                        string strVal = string.Empty;
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            // パスを作って、ノードの現在位置を取っておく
                            path = path + delimiter + reader.LocalName;
                            switch (reader.LocalName)
                            {
                                case "AutoDelete":
                                    // Checking the full path as well as the name ignores elements
                                    // of the same name elsewhere in the tree.
                                    if (path == "/TalsaroResistInfo/CurrentProject/AutoDelete")
                                    {
                                        // Attributes are read by position, 0 Mode, 1 StorageSize
                                        // and 2 KeepDays, in the order WriteXml emits them.
                                        strVal = reader.GetAttribute(0);
                                        AutoDeleteMode = int.Parse(strVal);
                                        strVal = reader.GetAttribute(1);
                                        AutoDeleteStorageSize = int.Parse(strVal);
                                        strVal = reader.GetAttribute(2);
                                        AutoDeleteKeepDays = int.Parse(strVal);
                                    }
                                    break;

                                case "DeviceInfo":
                                    if (path == "/TalsaroResistInfo/RegistInfo/DeviceInfo")
                                    {
                                        DeviceId = reader.GetAttribute(0);
                                    }
                                    break;

                                case "TotalFileSize":
                                    if (path == "/TalsaroResistInfo/RegistInfo/DataInfo/TotalFileSize")
                                    {
                                        // ReadString collects the element's text content before it
                                        // is parsed.
                                        TotalFileSize = int.Parse(reader.ReadString());
                                    }
                                    break;

                                case "LastRegistDateTime":
                                    if (path == "/TalsaroResistInfo/RegistInfo/AccessInfo/LastRegistDateTime")
                                    {
                                        LastRegistDateTime = DateTime.Parse(reader.ReadString());
                                    }
                                    break;

                                case "LastAutoDeleteDateTime":
                                    if (path == "/TalsaroResistInfo/RegistInfo/AccessInfo/LastAutoDeleteDateTime")
                                    {
                                        LastAutoDeleteDateTime = DateTime.Parse(reader.ReadString());
                                    }
                                    break;

                                case "Timezone":
                                    if (path == "/TalsaroResistInfo/RegistInfo/Environment/DateTime/Timezone")
                                    {
                                        string strOffset = reader.GetAttribute(0);
                                        EnvDateTime = TimeSpan.Parse(strOffset);
                                    }
                                    break;

                                case "TalsaroLanguage":
                                    if (path == "/TalsaroResistInfo/RegistInfo/Environment/LocaleInfo/TalsaroLanguage")
                                    {
                                        // Index 1 is the Lcid attribute; the LangCode at index 0
                                        // is not used.
                                        string cultureCode = reader.GetAttribute(1);
                                        int iCulture;
                                        if (int.TryParse(cultureCode, out iCulture))
                                        {
                                            EnvLocaleInfo = new CultureInfo(iCulture);
                                        }
                                        else
                                        {
                                            // Caught by this method's own handler, so the caller
                                            // only sees false.
                                            throw new ApplicationException("Unknown TalsaroLanguage Lcid.: " + cultureCode);
                                        }
                                    }
                                    break;
                            }
                        }
                        else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName.Equals("TalsaroResistInfo"))
                        {
                            // Reaching the root's end tag is the only way this method reports
                            // success.
                            ret = true;
                            break;
                        }
                    }
                }
            }
            catch(Exception err)
            {
                LogWriter.Error(err.Message);
            }

            return ret;
        }

        /// <summary>
        /// TalsaroRegistInfo の更新
        /// </summary>
        /// <param name="adapter"></param>
        /// <param name="projectConfig"></param>
        /// <param name="startDateTime"></param>
        /// <returns></returns>
        public static bool UploadTalsaroRegistInfo(AbsCloudStorageAdapter adapter, ProjectConfig projectConfig, DateTime startDateTime)
        {
            // Returns false without uploading when the lease cannot be taken or the stored blob
            // cannot be read or parsed. Exceptions are not caught here: they reach the caller
            // after the finally block has released any lease.
            bool ret = false;
            string strBlobPath = projectConfig.CloudTargetFolder + FILE_NAME;
            string strLeaseId = string.Empty;
            try
            {
                TalsaroRegistInfo newTalsaroInfo = null;
                // With no blob yet, nothing is carried over and no lease is taken, so strLeaseId
                // stays empty for the upload.
                if (!adapter.ExistsPath(strBlobPath))
                {
                    // XMLなければ、新規作成
                    newTalsaroInfo = new TalsaroRegistInfo(projectConfig, startDateTime);
                }
                else
                {
                    // ファイル取得系のエラーが発生した場合は、XMLファイル更新をスキップする
                    strLeaseId = adapter.AcquireLease(strBlobPath, CloudDefine.LEASE_INTERVAL_LONG);
                    // An empty lease id leaves newTalsaroInfo null, so the method returns false
                    // below without writing.
                    if (!string.IsNullOrEmpty(strLeaseId))
                    {
                        newTalsaroInfo = new TalsaroRegistInfo(projectConfig, startDateTime);

                        // XMLあれば、登録済みデータサイズを引き継ぐ(その他の登録済み情報は、都度更新分を反映してるはずなので、引き継がない)
                        using (Stream stream = adapter.GetBlobStream(strBlobPath))
                        {
                            if (stream == null)
                            {
                                return ret;
                            }

                            TalsaroRegistInfo oldTalsaroRegistInfo = new TalsaroRegistInfo();
                            if (!oldTalsaroRegistInfo.ReadXml(stream))
                            {
                                return ret;
                            }

                            // Besides the file size, the last auto-delete time is carried over, so
                            // a re-upload does not reset it to DateTime.MinValue.
                            newTalsaroInfo.TotalFileSize = oldTalsaroRegistInfo.TotalFileSize;
                            newTalsaroInfo.LastAutoDeleteDateTime = oldTalsaroRegistInfo.LastAutoDeleteDateTime;
                        }
                    }
                }

                if (newTalsaroInfo == null)
                {
                    return ret;
                }

                using (MemoryStream memStream = new MemoryStream())
                {
                    // The upload passes the lease id, which is empty when the blob is new. After
                    // WriteXml the MemoryStream is positioned at its end.
                    if (newTalsaroInfo.WriteXml(memStream))
                    {
                        adapter.UploadStream(memStream, strBlobPath, strLeaseId);

                    }
                }
                ret = true;
            }
            finally
            {
                // Releasing the lease in finally frees it on every exit after acquisition,
                // including the early returns and exceptions.
                if (!string.IsNullOrEmpty(strLeaseId))
                {
                    adapter.ReleaseLease(strBlobPath, strLeaseId);
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds an adapter for type (non-Azure types throw NotSupportedException) and initialises
        /// it on the container. Returns the device id from talsaroHome's record, or the empty
        /// string when initialisation fails.
        /// </summary>
        public static string GetTalsaroHomeDeviceId(CloudDefine.EnumAdpterType type, string connectString, string containerName, string talsaroHome)
        {
            string deviceId = string.Empty;
            AbsCloudStorageAdapter storageAdapter = CloudStorageAdpterFactory.CreateInstance(type);
            if (storageAdapter.InitAdpter(connectString, containerName))
            {
                //talsaroregistinfoファイル存在チェック
                deviceId = GetMirandHomeDeviceId(storageAdapter, talsaroHome);
            }
            return deviceId;
        }
        /// <summary>
        /// TalsaroHome検証処理
        /// </summary>
        /// <param name="adapter"></param>
        /// <param name="talsaroHome"></param>
        /// <returns>デバイスID</returns>
        public static string GetMirandHomeDeviceId(AbsCloudStorageAdapter adapter, string talsaroHome)
        {
            // Any failure to fetch or parse the blob gives the empty string; exceptions outside
            // ReadXml are logged here.
            string deviceId = string.Empty;
            string strBlobPath = talsaroHome + FILE_NAME;
            TalsaroRegistInfo info = new TalsaroRegistInfo();
            try
            {
                //talsaroregistinfoファイル存在チェック
                using (Stream stream = adapter.GetBlobStream(strBlobPath))
                {
                    if (info.ReadXml(stream))
                    {
                        deviceId = info.DeviceId;
                    }
                }
            }
            catch (Exception err)
            {
                LogWriter.Error("GetMirandHomeDeviceId():" + err.Message);
            }
            return deviceId;
        }

        /// <summary>
        /// Returns null when no record blob exists under talsaroHome. When one exists and ReadXml
        /// fails, it throws ApplicationException, unlike GetMirandHomeDeviceId, which hides
        /// failures.
        /// </summary>
        public static TalsaroRegistInfo? ReadTalsaroRegistInfo(AbsCloudStorageAdapter adapter, string talsaroHome)
        { 
            TalsaroRegistInfo? info = null;
            string strBlobPath = talsaroHome + FILE_NAME;
            if(adapter.ExistsPath(strBlobPath))
            { 
                //talsaroregistinfoファイル読み込み
                using (Stream stream = adapter.GetBlobStream(strBlobPath))
                {
                    TalsaroRegistInfo tmpInfo = new TalsaroRegistInfo();
                    if (!tmpInfo.ReadXml(stream))
                    {
                        throw new ApplicationException("TalsaroRegistInfo Read Stream Failed.");
                    }
                    info = tmpInfo;
                }
            }
            return info;
        }
   }
}
