/*
 * Loads localized plugin strings from a product's plugin folder and answers lookups by numeric id.
 * Initialize stores the logger, builds the folder path with GetPluginInstallPath and calls
 * PluginXmlRead. PluginXmlRead loads plugin_ja.xml and then plugin_en.xml, and passes each
 * document through CreatePluginList and GetPluginData, which hand the product, drives and
 * resources children to their own parsers. Both files must parse before their entries are appended
 * to PluginList, with the Japanese one flagged EnData false and the English one true. GetDrive,
 * GetDataType and GetString then scan PluginList in order and return the first entry whose
 * language flag and id match, or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

namespace Talsaro.App.DataManagerUtility
{
    //-----------------------------------------------------------------------
    // プラグインリソース情報
    //-----------------------------------------------------------------------
    public class StringResourceCollector
    {
        /// <summary>
        /// One drive entry parsed from a drive element. Id stays -1 when the id attribute is
        /// absent. When the attribute is present but int.TryParse rejects it, for example id="abc",
        /// Id becomes 0.
        /// </summary>
        public class DriveData
        {
            public int Id = -1;
            public string Name = "";
        }

        /// <summary>
        /// Same shape as DriveData; GetDataType searches lists of these and GetDataTypeData creates
        /// them.
        /// </summary>
        public class DatatypeData
        {
            public int Id = -1;
            public string Name = "";
        }

        /// <summary>
        /// One string resource. Data holds the data attribute after GetStringData has turned
        /// escaped \r and \n into control characters. Id follows the same -1 versus 0 rule as
        /// DriveData.
        /// </summary>
        public class StringData
        {
            public int Id = -1;
            public string Data = "";
        }

        /// <summary>
        /// Everything parsed from one plugin XML file. PluginXmlRead assigns EnData after parsing;
        /// it is not read from the XML, and it is the key that separates Japanese lookups from
        /// English ones. Code stays -1 without a code attribute and becomes 0 when the attribute is
        /// present but not an integer.
        /// </summary>
        public class PluginData
        {
            public bool EnData = false;
            public string Product = "";
            public int Code = -1;
            public List<DriveData> DriveData = new List<DriveData>();
            public List<DatatypeData> DatatypeData = new List<DatatypeData>();
            public List<StringData> StringData = new List<StringData>();
        }

        /// <summary>
        /// Logger set by Initialize. Every error path checks it for null, so parsing runs without
        /// logging when it is absent.
        /// </summary>
        LogWriter _logWrite = null;

        /// <summary>
        /// Parsed entries from both languages. The list is only ever appended to, so a second
        /// successful Initialize adds another pair behind the first. Because lookups stop at the
        /// first match, the earlier entries keep answering.
        /// </summary>
        List<PluginData> PluginList = new List<PluginData>();

        //-----------------------------------------------------------------------
        // 初期設定
        //  return: エラーコード
        //-----------------------------------------------------------------------
        public int Initialize(string productName, ref LogWriter logWrite)
        {
            // The logger must be stored before parsing starts, because PluginXmlRead and
            // GetPluginData report their failures through _logWrite.
            _logWrite = logWrite;

            // Returns 0 on success, 10 when either XML file cannot be loaded, and 6 when a file
            // has no product text. On any nonzero result PluginList is left as it was.
            return PluginXmlRead(GetPluginInstallPath(productName));
        }

        //-----------------------------------------------------------------------
        // ドライブ名取得
        //  id: ドライブID
        //  enData: true 英語データ / false 日本語データ
        //  return: ドライブ名(エラー:空文字)
        //-----------------------------------------------------------------------
        public String GetDrive(int id, bool enData)
        {
            int i = 0, j = 0;

            // Entries are checked in PluginList order and drives in file order, so with duplicate
            // ids the first one wins. For example, if id 2 appears twice in the English file, the
            // name from the earlier drive element is returned.
            for (i = 0; i < PluginList.Count; i++)
            {
                if (PluginList[i].EnData == enData)
                {
                    for (j = 0; j < PluginList[i].DriveData.Count; j++)
                    {
                        if (PluginList[i].DriveData[j].Id == id)
                        {
                            return PluginList[i].DriveData[j].Name;
                        }
                    }
                }
            }

            // An empty string means no match. This also covers any call made before a successful
            // Initialize, because PluginList is still empty then.
            return "";
        }

        //-----------------------------------------------------------------------
        // データ種別名取得
        //  id: データ種別ID
        //  enData: true 英語データ / false 日本語データ
        //  return: データ種別名(エラー:空文字)
        //-----------------------------------------------------------------------
        public String GetDataType(int id, bool enData)
        {
            int i = 0, j = 0;

            // Same first-match search as GetDrive, but over each entry's DatatypeData list.
            for (i = 0; i < PluginList.Count; i++)
            {
                if (PluginList[i].EnData == enData)
                {
                    for (j = 0; j < PluginList[i].DatatypeData.Count; j++)
                    {
                        if (PluginList[i].DatatypeData[j].Id == id)
                        {
                            return PluginList[i].DatatypeData[j].Name;
                        }
                    }
                }
            }

            return "";
        }

        //-----------------------------------------------------------------------
        // 文字列取得
        //  id: 文字列ID
        //  enData: true 英語データ / false 日本語データ
        //  return: 文字列(エラー:空文字)
        //-----------------------------------------------------------------------
        public String GetString(int id, bool enData)
        {
            int i = 0, j = 0;

            // Same first-match search over StringData. The returned text may contain CR and LF
            // produced from the escapes in the XML.
            for (i = 0; i < PluginList.Count; i++)
            {
                if (PluginList[i].EnData == enData)
                {
                    for (j = 0; j < PluginList[i].StringData.Count; j++)
                    {
                        if (PluginList[i].StringData[j].Id == id)
                        {
                            return PluginList[i].StringData[j].Data;
                        }
                    }
                }
            }

            return "";
        }

        //-----------------------------------------------------------------------
        // [内部処理]プラグイン定義ファイル入力
        //  path: 資源取得元のパス
        //  return: エラーコード
        //-----------------------------------------------------------------------
        private int PluginXmlRead(String path)
        {
            XmlDocument xmlDoc = null;
            // Each file is parsed into its own list, so nothing reaches PluginList until both
            // files have been read without error.
            List<PluginData> jaPluginList = new List<PluginData>();
            List<PluginData> enPluginList = new List<PluginData>();
            int i = 0, ret = 0;

            // Each stage runs only while ret is still 0. The first failure therefore skips every
            // later stage, and its code is the one returned.
            if (ret == 0)
            {
                try
                {
                    xmlDoc = new XmlDocument();
                    // The Japanese file is loaded first; if it fails, the English file is never
                    // opened.
                    xmlDoc.Load(System.IO.Path.Combine(path, "plugin_ja.xml"));
                }
                catch (Exception ex)
                {
                    // Every load failure, whether the file is missing or is not well-formed XML,
                    // is reported as 10 and logged with the full path and the exception message.
                    ret = 10;

                    if (_logWrite != null)
                    {
                        _logWrite.Error(string.Format("{0} xml read error. path={1}({2}) ret={3}",
                                LogWriter.GetMethodName(MethodBase.GetCurrentMethod()),
                                System.IO.Path.Combine(path, "plugin_ja.xml"), ex.Message, ret));
                    }
                }
            }

            if (ret == 0)
            {
                ret = CreatePluginList(ref xmlDoc, ref jaPluginList);
            }

            if (ret == 0)
            {
                try
                {
                    // A new XmlDocument replaces the Japanese one, whose data is already held in
                    // jaPluginList.
                    xmlDoc = new XmlDocument();
                    xmlDoc.Load(System.IO.Path.Combine(path, "plugin_en.xml"));
                }
                catch (Exception ex)
                {
                    ret = 10;

                    if (_logWrite != null)
                    {
                        _logWrite.Error(string.Format("{0} xml read error. path={1}({2}) ret={3}",
                                LogWriter.GetMethodName(MethodBase.GetCurrentMethod()),
                                System.IO.Path.Combine(path, "plugin_en.xml"), ex.Message, ret));
                    }
                }
            }

            if (ret == 0)
            {
                ret = CreatePluginList(ref xmlDoc, ref enPluginList);
            }

            // Language flags are set here rather than during parsing, so one parser serves both
            // files. Japanese entries are appended ahead of English ones.
            if (ret == 0)
            {
                for (i = 0; i < jaPluginList.Count; i++)
                {
                    jaPluginList[i].EnData = false;
                    PluginList.Add(jaPluginList[i]);
                }
                for (i = 0; i < enPluginList.Count; i++)
                {
                    enPluginList[i].EnData = true;
                    PluginList.Add(enPluginList[i]);
                }
            }

            return ret;
        }

        //-----------------------------------------------------------------------
        // [内部処理]プラグインリスト作成
        //  xmlDoc: プラグイン定義
        //  pluginList: [出力]プラグインデータリスト
        //  return: エラーコード
        //-----------------------------------------------------------------------
        private int CreatePluginList(ref XmlDocument xmlDoc, ref List<PluginData> pluginList)
        {
            PluginData pluginData = new PluginData();
            XmlNode xmlNode = null;
            int ret = 0;

            if (ret == 0)
            {
                // Only the root element is parsed, so each file yields at most one PluginData. If
                // DocumentElement is null, the list stays empty and 0 is returned.
                xmlNode = xmlDoc.DocumentElement;
                if (xmlNode != null)
                {
                    ret = GetPluginData(ref xmlNode, ref pluginList);
                }
            }

            if (ret != 0)
            {
                // On failure the partly filled output list is emptied, so callers never receive
                // data from a file that did not parse completely.
                pluginList.Clear();
            }

            return ret;
        }

        //-----------------------------------------------------------------------
        // [内部処理]プラグインデータ取得
        //  pluginNode: プラグイン定義
        //  pluginList: [出力]プラグインデータリスト
        //  return: エラーコード
        //-----------------------------------------------------------------------
        private int GetPluginData(ref XmlNode pluginNode, ref List<PluginData> pluginList)
        {
            // A single PluginData collects all children of the root. It is added to pluginList
            // only if the product check below passes.
            PluginData pluginData = new PluginData();
            XmlNode xmlNode = null;
            int ret = 0;

            if (ret == 0)
            {
                if (pluginNode.HasChildNodes == true)
                {
                    xmlNode = pluginNode.FirstChild;
                }
                //-----------------------------------------------
                while (xmlNode != null && ret == 0)
                {
                    if (xmlNode.NodeType == XmlNodeType.Element && ret == 0)
                    {
                        switch (xmlNode.Name)
                        {
                            case "product":
                                // GetProductData reads the code attribute, and Product is then
                                // taken from the element text. With several product elements, the
                                // last one wins.
                                ret = GetProductData(ref xmlNode, ref pluginData);
                                pluginData.Product = xmlNode.InnerText;
                                break;
                            case "drives":
                                // Repeated drives or resources elements append to the same lists
                                // rather than replacing them.
                                ret = GetDrivesData(ref xmlNode, ref pluginData);
                                break;
                            case "resources":
                                ret = GetResourcesData(ref xmlNode, ref pluginData);
                                break;
                        }
                    }
                    xmlNode = xmlNode.NextSibling;
                }
                //-----------------------------------------------
            }

            //	定義記述の不備チェック
            if (ret == 0)
            {
                // A file without product text is rejected with 6. For example, <product code="3"/>
                // sets Code to 3 but leaves Product empty, so the whole file fails.
                if (pluginData.Product == "")
                {
                    ret = 6;

                    if (_logWrite != null)
                    {
                        _logWrite.Error(string.Format("{0} xml format error. ret={1}",
                                LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ret));
                    }
                }
            }

            if (ret == 0)
            {
                pluginList.Add(pluginData);
            }

            return ret;
        }

        //-----------------------------------------------------------------------
        // [内部処理]プラグイン製品情報取得
        //  productNode: プラグイン定義
        //  pluginData: [出力]プラグインデータ
        //  return: エラーコード
        //-----------------------------------------------------------------------
        private int GetProductData(ref XmlNode productNode, ref PluginData pluginData)
        {
            string attribute = "";
            int i = 0, ret = 0;

            // InnerText joins all text below the element, including the text of any nested
            // elements.
            pluginData.Product = productNode.InnerText;
            if (ret == 0)
            {
                // Only the code attribute is recognized; all others are ignored. For example,
                // code="12" sets Code to 12, code="x" sets it to 0, and no code attribute leaves
                // -1.
                for (i = 0; i < productNode.Attributes.Count; i++)
                {
                    attribute = productNode.Attributes.Item(i).Value;
                    switch (productNode.Attributes.Item(i).Name)
                    {
                        case "code":
                            int.TryParse(attribute, out pluginData.Code);
                            break;
                    }
                }
            }

            // Always returns 0, so malformed attributes never fail the parse.
            return ret;
        }

        //-----------------------------------------------------------------------
        // [内部処理]プラグインドライブ情報取得
        //  drivesNode: プラグイン定義
        //  pluginData: [出力]プラグインデータ
        //  return: エラーコード
        //-----------------------------------------------------------------------
        private int GetDrivesData(ref XmlNode drivesNode, ref PluginData pluginData)
        {
            XmlNode xmlNode = null;
            int ret = 0;

            if (ret == 0)
            {
                if (drivesNode.HasChildNodes == true)
                {
                    xmlNode = drivesNode.FirstChild;
                }
                //-----------------------------------------------
                while (xmlNode != null && ret == 0)
                {
                    if (xmlNode.NodeType == XmlNodeType.Element && ret == 0)
                    {
                        switch (xmlNode.Name)
                        {
                            case "drive":
                                ret = GetDriveData(ref xmlNode, ref pluginData.DriveData);
                                break;
                        }
                    }
                    xmlNode = xmlNode.NextSibling;
                }
                //-----------------------------------------------
            }

            return ret;
        }

        //-----------------------------------------------------------------------
        // [内部処理]プラグインドライブ情報要素取得
        //  driveNode: プラグイン定義
        //  driveList: [出力]ドライブリスト
        //  return: エラーコード
        //-----------------------------------------------------------------------
        private int GetDriveData(ref XmlNode driveNode, ref List<DriveData> driveList)
        {
            DriveData driveData = new DriveData();
            string attribute = "";
            int i = 0, ret = 0;

            if (ret == 0)
            {
                // Reads the name and id attributes in any order. A drive element with neither
                // attribute is still added, with Name "" and Id -1.
                for (i = 0; i < driveNode.Attributes.Count; i++)
                {
                    attribute = driveNode.Attributes.Item(i).Value;
                    switch (driveNode.Attributes.Item(i).Name)
                    {
                        case "name":
                            driveData.Name = attribute;
                            break;
                        case "id":
                            int.TryParse(attribute, out driveData.Id);
                            break;
                    }
                }
            }

            if (ret == 0)
            {
                // Duplicates are not filtered, so GetDrive returns the first one with a given id.
                driveList.Add(driveData);
            }

            return ret;
        }

        //-----------------------------------------------------------------------
        // 未使用
        //-----------------------------------------------------------------------
        private int GetDataTypesData(ref XmlNode datatypesNode, ref PluginData pluginData)
        {
            XmlNode xmlNode = null;
            int ret = 0;

            if (ret == 0)
            {
                if (datatypesNode.HasChildNodes == true)
                {
                    xmlNode = datatypesNode.FirstChild;
                }
                //-----------------------------------------------
                while (xmlNode != null && ret == 0)
                {
                    if (xmlNode.NodeType == XmlNodeType.Element && ret == 0)
                    {
                        switch (xmlNode.Name)
                        {
                            case "drive":
                                ret = GetDataTypeData(ref xmlNode, ref pluginData.DatatypeData);
                                break;
                        }
                    }
                    xmlNode = xmlNode.NextSibling;
                }
                //-----------------------------------------------
            }

            return ret;
        }

        //-----------------------------------------------------------------------
        // 未使用
        //-----------------------------------------------------------------------
        private int GetDataTypeData(ref XmlNode datatypeNode, ref List<DatatypeData> datatypeList)
        {
            DatatypeData datatypeData = new DatatypeData();
            string attribute = "";
            int i = 0, ret = 0;

            if (ret == 0)
            {
                for (i = 0; i < datatypeNode.Attributes.Count; i++)
                {
                    attribute = datatypeNode.Attributes.Item(i).Value;
                    switch (datatypeNode.Attributes.Item(i).Name)
                    {
                        case "name":
                            datatypeData.Name = attribute;
                            break;
                        case "id":
                            int.TryParse(attribute, out datatypeData.Id);
                            break;
                    }
                }
            }

            if (ret == 0)
            {
                datatypeList.Add(datatypeData);
            }

            return ret;
        }

        //-----------------------------------------------------------------------
        // [内部処理]プラグインリソース情報取得
        //  resourcesNode: プラグイン定義
        //  pluginData: [出力]プラグインデータ
        //  return: エラーコード
        //-----------------------------------------------------------------------
        private int GetResourcesData(ref XmlNode resourcesNode, ref PluginData pluginData)
        {
            XmlNode xmlNode = null;
            int ret = 0;

            if (ret == 0)
            {
                if (resourcesNode.HasChildNodes == true)
                {
                    xmlNode = resourcesNode.FirstChild;
                }
                //-----------------------------------------------
                while (xmlNode != null && ret == 0)
                {
                    if (xmlNode.NodeType == XmlNodeType.Element && ret == 0)
                    {
                        switch (xmlNode.Name)
                        {
                            case "string":
                                ret = GetStringData(ref xmlNode, ref pluginData.StringData);
                                break;
                        }
                    }
                    xmlNode = xmlNode.NextSibling;
                }
                //-----------------------------------------------
            }

            return ret;
        }

        //-----------------------------------------------------------------------
        // [内部処理]プラグイン文字列情報要素取得
        //  stringNode: プラグイン定義
        //  stringList: ストリングリスト
        //  return: エラーコード
        //-----------------------------------------------------------------------
        private int GetStringData(ref XmlNode stringNode, ref List<StringData> stringList)
        {
            StringData stringData = new StringData();
            string attribute = "";
            int i = 0, ret = 0;

            if (ret == 0)
            {
                for (i = 0; i < stringNode.Attributes.Count; i++)
                {
                    attribute = stringNode.Attributes.Item(i).Value;
                    switch (stringNode.Attributes.Item(i).Name)
                    {
                        // Two-character escape sequences become control characters. An attribute
                        // value of Line1\r\nLine2, written as backslash r backslash n, is stored
                        // as Line1, CR, LF, Line2.
                        case "data":
                            stringData.Data = attribute;
                            stringData.Data = stringData.Data.Replace("\\r", "\r");
                            stringData.Data = stringData.Data.Replace("\\n", "\n");
                            break;
                        case "id":
                            // An id that int.TryParse rejects becomes 0, while a missing id keeps
                            // -1.
                            int.TryParse(attribute, out stringData.Id);
                            break;
                    }
                }
            }

            if (ret == 0)
            {
                // Every string element is added, even one without attributes, so the list gets one
                // entry per string element.
                stringList.Add(stringData);
            }

            return ret;
        }

        //-----------------------------------------------------------------------
        // [内部処理]プラグインの定義ファイルのパス取得
        //  productName: IJ設定画面での製品名
        //              「ビジュアル情報処理システム」など
        //  return: プラグイン定義ファイルのパス
        //-----------------------------------------------------------------------
        private String GetPluginInstallPath(String productName)
        {
            // The path is built by plain concatenation and is not normalized. For productName
            // "Sample" it is the app directory followed by /../plugin/Sample/, and PluginXmlRead
            // then combines the XML file names onto it.
            return FileController.GetAppDirectory() + "/../plugin/" + productName + "/";
        }
    }
}
