/*
 * Loads plugin descriptions from XML files under the plugin folder and answers lookups on them by
 * product, code and data-type id. Initialize scans each subdirectory and reads its plugin_ja.xml
 * and plugin_en.xml, building one PluginData per file with its drives and data types; each data
 * type gets its item names from the matching ItemNameList file. Entries from both files go into
 * one shared list flagged with EnData, and every public lookup filters on that flag. Parsing
 * methods return 0 on success and a nonzero code on failure, and a failure in a directory keeps
 * both of its files out of the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Reflection;
using Talsaro.App.DataManagerUtility;

namespace Talsaro.App.DataManagerUtility {
    public class PluginInfoCollector {

        /// <summary>
        /// One entry of an item name list: a numeric id and display text, taken from an element's
        /// id and value attributes.
        /// </summary>
        public class ItemData {
            public int Id = -1;
            public string Name = "";
        }
        /// <summary>
        /// Drive read from a drive element's name and id attributes.
        /// </summary>
        public class DriveData {
            public int Id = -1;
            public string Name = "";
        }
        /// <summary>
        /// Data type read from a datatype element. DbId selects the block of the item name list
        /// whose entries fill ItemData.
        /// </summary>
        public class DatatypeData {
            public bool Convert = false;
            public bool Image = false;
            public int Id = -1;
            public string Name = "";
            public int DbId = -1;
            public List<ItemData> ItemData = new List<ItemData>();
        };
        public class PluginData {
            /// <summary>
            /// False for entries read from plugin_ja.xml and true for plugin_en.xml. It is set when
            /// the per-directory results are merged.
            /// </summary>
            public bool EnData = false;
            /// <summary>
            /// Drive elements are parsed only when the drives element's exist attribute is "true"
            /// in any letter case.
            /// </summary>
            public bool DriveExist = false;
            public string Product = "";
            public string DispName = "";
            /// <summary>
            /// Stays -1 if the product element has no code attribute. It becomes 0 if the attribute
            /// is present but not a number, because TryParse writes 0 on failure.
            /// </summary>
            public int Code = -1;
            public List<DriveData> DriveData = new List<DriveData>();
            public List<DatatypeData> DatatypeData = new List<DatatypeData>();
        };

        private LogWriter _logWrite = null;
        /// <summary>
        /// Path of the item name list that GetItemData loads. PluginXmlRead points it at the
        /// language file that matches the plugin XML before that XML is parsed.
        /// </summary>
        private string m_ItemListPath;
        /// <summary>
        /// Plugins from all directories, Japanese and English entries side by side. They are kept
        /// in directory order, with each directory's Japanese entries before its English ones.
        /// </summary>
        private List<PluginData> PluginList = new List<PluginData>();

        /// <summary>
        /// The return value is always 0 and per-directory results are not reported back, so a
        /// directory whose files fail to load simply adds no entries. Calling again clears the list
        /// and reads everything afresh.
        /// </summary>
        public int Initialize(ref LogWriter logWrite)
        {
            int ret = 0;
            _logWrite = logWrite;


            if (0 == ret)
            {
                PluginList.Clear();
                foreach (string path in Directory.GetDirectories(GetPluginInstallPath()))
                {
                    PluginXmlRead(path);
                }
            }

            return ret;
        }

        public Hashtable GetProductNameInfo(bool enData)
        {
            // Keyed by product name. When two plugins of the selected language share a product,
            // the first one in list order is kept.
            Hashtable hashTmp = new Hashtable();

            for (int n = 0; n < PluginList.Count; n++)
            {
                if (PluginList[n].EnData != enData)
                {
                    continue;
                }
                string Product = PluginList[n].Product;
                if (!hashTmp.Contains(Product))
                {
                    hashTmp.Add(Product, PluginList[n]);
                }

            }
            return hashTmp;
        }
        public string GetDataTypeName(int id, bool enData)
        {
            string DignName = "";

            for (int n = 0; n < PluginList.Count; n++)
            {
                if (PluginList[n].EnData != enData)
                {
                    continue;
                }
                // The break leaves only this inner loop, so if several plugins of the language
                // define the same data type id, the one latest in the list supplies the name. An
                // unknown id yields "".
                for (int m = 0; m < PluginList[n].DatatypeData.Count; m++)
                {
                    if (id != PluginList[n].DatatypeData[m].Id)
                    {
                        continue;
                    }
                    DignName = PluginList[n].DatatypeData[m].Name;
                    break;
                }

            }

            return DignName;
        }

        public string GetDriveName(string product, int id, bool enData)
        {
            string DrvName = "";

            for (int n = 0; n < PluginList.Count; n++)
            {
                // Same search as GetDataTypeName, but over drives and limited to plugins of the
                // given product.
                if (PluginList[n].EnData != enData || PluginList[n].Product != product)
                {
                    continue;
                }
                for (int m = 0; m < PluginList[n].DriveData.Count; m++)
                {
                    if (id != PluginList[n].DriveData[m].Id)
                    {
                        continue;
                    }
                    DrvName = PluginList[n].DriveData[m].Name;
                    break;
                }

            }

            return DrvName;
        }


        public bool IsConvertEnableDataType(int id, bool enData)
        {
            bool Convert = false;

            for (int n = 0; n < PluginList.Count; n++)
            {
                if (PluginList[n].EnData != enData)
                {
                    continue;
                }
                // Returns false when no data type has the id, so an unknown id reads as not
                // convertible.
                for (int m = 0; m < PluginList[n].DatatypeData.Count; m++)
                {
                    if (id != PluginList[n].DatatypeData[m].Id)
                    {
                        continue;
                    }

                    Convert = PluginList[n].DatatypeData[m].Convert;
                    break;
                }

            }

            return Convert;
        }
        public bool IsImageDataType(int id, bool enData)
        {
            bool Image = false;

            for (int n = 0; n < PluginList.Count; n++)
            {
                if (PluginList[n].EnData != enData)
                {
                    continue;
                }
                // Same search as IsConvertEnableDataType, reading the image flag instead. The last
                // matching plugin in the list decides.
                for (int m = 0; m < PluginList[n].DatatypeData.Count; m++)
                {
                    if (id != PluginList[n].DatatypeData[m].Id)
                    {
                        continue;
                    }

                    Image = PluginList[n].DatatypeData[m].Image;
                    break;
                }

            }

            return Image;
        }

        public string GetPluginName(int code, bool enData)
        {
            string strPluginName = "";

            for (int n = 0; n < PluginList.Count; n++)
            {
                if (PluginList[n].EnData != enData)
                {
                    continue;
                }

                // Unlike the data-type lookups, the first plugin with a matching code ends the
                // search. An empty string means no plugin has that code.
                if (code == PluginList[n].Code)
                {
                    strPluginName = PluginList[n].Product;
                    break;
                }

            }

            return strPluginName;
        }

        /// <summary>
        /// Hands out the stored PluginData object itself, so changes made through data alter the
        /// shared list. Returns false and leaves data unchanged when nothing matches.
        /// </summary>
        public bool GetPluginData(string product, bool enData,ref PluginData data)
        {
            for (int n = 0; n < PluginList.Count; n++)
            {
                if (PluginList[n].Product != product || PluginList[n].EnData != enData)
                {
                    continue;
                }

                data = PluginList[n];

                return true;

            }

            return false;
        }

        public bool GetPluginCode(string product, bool enData, ref int code)
        {
            for (int n = 0; n < PluginList.Count; n++)
            {
                if (PluginList[n].Product != product || PluginList[n].EnData != enData)
                {
                    continue;
                }

                // code is left untouched when no plugin matches, so the return value tells whether
                // it was set.
                code = PluginList[n].Code;

                return true;

            }

            return false;
        }

        private int PluginXmlRead(string path)
        {
            XmlDocument xmlDoc = null;
            List<PluginData> pluginListJP = new List<PluginData>();
            List<PluginData> pluginListEN = new List<PluginData>();

            int ret = 0;

            if (0 == ret)
            {
                try
                {
                    xmlDoc = new XmlDocument();
                    // The item list path is set right after its plugin XML loads, because
                    // CreatePluginList reads it through GetItemData while parsing data types.
                    xmlDoc.Load(Path.Combine(path, "plugin_ja.xml"));
                    m_ItemListPath = Path.Combine(path, "ItemNameList_ja.xml");
                }
                catch (Exception ex)
                {
                    // 10 marks a file that could not be loaded. The remaining steps are skipped
                    // because each one checks ret.
                    ret = 10;
                    if (_logWrite != null)
                    {
                        _logWrite.Error(string.Format("{0} xml read error path={1}({2}) ret={3}",
                                        LogWriter.GetMethodName(MethodInfo.GetCurrentMethod()), Path.Combine(path, "plugin_ja.xml"),
                                        ex.Message, ret));
                    }
                }
            }
            if (0 == ret)
            {
                ret = CreatePluginList(ref xmlDoc, ref pluginListJP);
            }
            if (0 == ret)
            {
                try
                {
                    xmlDoc = new XmlDocument();
                    xmlDoc.Load(Path.Combine(path, "plugin_en.xml"));
                    m_ItemListPath = Path.Combine(path, "ItemNameList_en.xml");
                }
                catch (Exception ex)
                {
                    ret = 10;
                    if (_logWrite != null)
                    {
                        _logWrite.Error(string.Format("{0} xml read error path={1}({2}) ret={3}",
                                        LogWriter.GetMethodName(MethodInfo.GetCurrentMethod()), Path.Combine(path, "plugin_en.xml"),
                                        ex.Message, ret));
                    }
                }
            }

            if (0 == ret)
            {
                ret = CreatePluginList(ref xmlDoc, ref pluginListEN);
            }

            // Entries reach PluginList only when both language files parsed, so a directory
            // contributes either both sets or none.
            if (0 == ret)
            {
                //プラグイン情報をマージ
                for (int n = 0; n < pluginListJP.Count; n++)
                {
                    pluginListJP[n].EnData = false;
                    PluginList.Add(pluginListJP[n]);
                }
                for (int n = 0; n < pluginListEN.Count; n++)
                {
                    pluginListEN[n].EnData = true;
                    PluginList.Add(pluginListEN[n]);
                }

            }

            return ret;
        }

        private int CreatePluginList(ref XmlDocument xmlDoc, ref List<PluginData> pluginList)
        {
            PluginData pluginData = new PluginData();

            XmlNode xmlNode = null;
            int ret = 0;

            if (0 == ret)
            {
                // A document without a root element leaves the list empty and still returns 0.
                xmlNode = xmlDoc.DocumentElement;
                if (null != xmlNode)
                {
                    ret = GetPluginData(ref xmlNode, ref pluginList);
                }
            }
            if (0 != ret)
            {
                // Drops any partial result so the caller never merges a half-parsed list.
                pluginList.Clear();
            }
            return ret;
        }

        private int GetPluginData(ref XmlNode pluginNode, ref List<PluginData> pluginList)
        {
            // One PluginData is built per document, so each plugin XML file yields at most one
            // plugin entry.
            PluginData pluginData = new PluginData();
            XmlNode childNode = null;
            int ret = 0;

            if (0 == ret)
            {
                if (pluginNode.HasChildNodes)
                {
                    childNode = pluginNode.FirstChild;
                }
                // Stops at the first child that returns a nonzero code, and later children are not
                // read.
                while (childNode != null && 0 == ret)
                {
                    if (childNode.NodeType == XmlNodeType.Element)
                    {
                        switch (childNode.Name)
                        {
                            case "product":
                                if (0 == ret)
                                {
                                    ret = GetProductData(ref childNode, ref pluginData);
                                }

                                // Product is taken from the element's text after GetProductData
                                // has read the code attribute.
                                pluginData.Product = childNode.InnerText ;
                                break;

                            case "dispname":
                                pluginData.DispName = childNode.InnerText;

                                break;

                            case "drives":
                                if (0 == ret)
                                {
                                    ret = GetDrivesData(ref childNode, ref pluginData);
                                }

                                break;

                            case "datatypes":
                                if (0 == ret)
                                {
                                    ret = GetDataTypesData(ref childNode, ref pluginData);
                                }

                                break;

                        }
                    }
                    childNode = childNode.NextSibling;
                }
            }

            // 6 marks a document without a non-empty product element. Such a plugin is not added.
            if ((0 == ret) && ("" == pluginData.Product))
            {
                ret = 6;
                if (_logWrite != null)
                {
                    _logWrite.Error(string.Format("{0} xml format error ret={1}"
                                    , LogWriter.GetMethodName(MethodInfo.GetCurrentMethod()), ret));
                }
            }

            if (0 == ret)
            {
                pluginList.Add(pluginData);
            }

            return ret;
        }

        private int GetProductData(ref XmlNode productNode, ref PluginData pluginData)
        {

            string str = "";
            int i;
            int ret = 0;

            pluginData.Product = productNode.InnerText;
            if (0 == ret)
            {
                // Only the code attribute is used and all others are ignored. This method always
                // returns 0.
                for (i = 0; i < productNode.Attributes.Count; i++)
                {
                    str = productNode.Attributes.Item(i).Value;
                    switch (productNode.Attributes.Item(i).Name)
                    {
                        case "code":
                            Int32.TryParse( str , out pluginData.Code ) ;
                            break;
                    }
                }
            }

            return ret;
        }

        private int GetDrivesData(ref XmlNode drivesNode, ref PluginData pluginData)
        {
            XmlNode childNode = null;
            string str = "";
            int i;
            int ret = 0;

            if (0 == ret)
            {
                for (i = 0; i < drivesNode.Attributes.Count; i++)
                {
                    str = drivesNode.Attributes.Item(i).Value;
                    switch (drivesNode.Attributes.Item(i).Name)
                    {
                        case "exist":
                            // The comparison ignores case, so "True" and "TRUE" both count. Any
                            // other value, including an empty one, means false.
                            if (str.ToUpper() == "TRUE")
                            {
                                pluginData.DriveExist = true;
                            }
                            else
                            {
                                pluginData.DriveExist = false;
                            }
                            break;
                    }
                }
            }

            if (0 == ret && pluginData.DriveExist )
            {
                if (drivesNode.HasChildNodes)
                {
                    childNode = drivesNode.FirstChild;
                }
                // Only element children named drive are read. Text, comments and other elements
                // are skipped.
                while (childNode != null && 0 == ret)
                {
                    if (childNode.NodeType == XmlNodeType.Element)
                    {
                        if (0 == ret)
                        {
                            if (childNode.Name == "drive")
                            {
                                ret = GetDriveData(ref childNode, ref pluginData.DriveData);
                            }
                        }
                    }
                    childNode = childNode.NextSibling;
                }
            }

            return ret;
        }

        private int GetDriveData(ref XmlNode driveNode, ref List<DriveData> driveList)
        {
            DriveData driveData = new DriveData();
            string str = "";
            int i;
            int ret = 0;

            if (0 == ret)
            {
                // Id stays -1 without an id attribute and becomes 0 if the value is not a number.
                // Every drive element is added, even one with neither attribute.
                for (i = 0; i < driveNode.Attributes.Count; i++)
                {
                    str = driveNode.Attributes.Item(i).Value;
                    switch (driveNode.Attributes.Item(i).Name)
                    {
                        case "name":
                            driveData.Name = str;
                            break;
                        case "id":
                            Int32.TryParse( str , out driveData.Id ) ;
                            break;
                    }
                }
            }

            if (0 == ret)
            {
                driveList.Add(driveData);
            }

            return ret;
        }

        private int GetDataTypesData(ref XmlNode datatypesNode, ref PluginData pluginData)
        {
            XmlNode childNode = null;
            int ret = 0;

            if (0 == ret)
            {
                if (datatypesNode.HasChildNodes)
                {
                    childNode = datatypesNode.FirstChild;
                }
                while (childNode != null && 0 == ret)
                {
                    if (childNode.NodeType == XmlNodeType.Element)
                    {
                        if (0 == ret)
                        {
                            if (childNode.Name == "datatype")
                            {
                                // The first data type that fails stops the loop and fails the
                                // whole plugin, for example when the item list cannot be loaded.
                                ret = GetDataTypeData(ref childNode, ref pluginData.DatatypeData);
                            }
                        }
                    }
                    childNode = childNode.NextSibling;
                }
            }

            return ret;
        }

        private int GetDataTypeData(ref XmlNode datatypeNode, ref List<DatatypeData> datatypeList)
        {
            DatatypeData datatypeData = new DatatypeData();
            string str = "";
            int i;
            int ret = 0;

            if (0 == ret)
            {
                for (i = 0; i < datatypeNode.Attributes.Count; i++)
                {
                    str = datatypeNode.Attributes.Item(i).Value;
                    switch (datatypeNode.Attributes.Item(i).Name)
                    {
                        case "name":
                            datatypeData.Name = str;
                            break;
                        case "id":
                            Int32.TryParse(str, out datatypeData.Id);
                            break;
                        case "convert":
                            if (str.ToUpper() == "TRUE")
                            {
                                datatypeData.Convert = true;
                            }
                            else
                            {
                                datatypeData.Convert = false;
                            }
                            break;
                        case "image":
                            if (str.ToUpper() == "TRUE")
                            {
                                datatypeData.Image = true;
                            }
                            else
                            {
                                datatypeData.Image = false;
                            }
                            break;
                        // Without a dbid attribute, DbId stays -1 and only an item-list block
                        // whose dbid is -1 would match.
                        case "dbid":
                            Int32.TryParse(str, out datatypeData.DbId);
                            break;
                    }
                }
            }

            if (0 == ret)
            {
                // The item name list file is loaded anew for every data type.
                ret = GetItemData(datatypeData.DbId, ref datatypeData.ItemData);
            }
            if (0 == ret)
            {
                datatypeList.Add(datatypeData);
            }

            return ret;
        }
        private int GetItemData(int dbid, ref List<ItemData> dataItemList)
        {
            int ret = 0;
            XmlDocument xmlDoc = null;
            try
            {
                xmlDoc = new XmlDocument();
                // m_ItemListPath must already point at the language's item list. A load failure
                // returns 10, so the data type is not added.
                xmlDoc.Load(m_ItemListPath);
            }
            catch (Exception ex)
            {
                ret = 10;
                if (_logWrite != null)
                {
                    _logWrite.Error(string.Format("{0} xml Read error({1}) ret={2}"
                                    , LogWriter.GetMethodName(MethodInfo.GetCurrentMethod()), ex.Message, ret));
                }

                return ret;
            }

            XmlNode node = xmlDoc.DocumentElement;
            if (!node.HasChildNodes)
            {
                return 0;
            }

            // Scans top-level elements for the first one whose dbid attribute equals the requested
            // id. Each element child of that block becomes one ItemData, in document order.
            for (XmlNode child = node.FirstChild; child != null; child = child.NextSibling)
            {
                if (child.NodeType == XmlNodeType.Element)
                {
                    for (int i = 0; i < child.Attributes.Count; i++)
                    {
                        if (child.Attributes.Item(i).Name == "dbid")
                        {
                            // Int32.Parse throws on a non-numeric dbid instead of defaulting, so
                            // every block scanned before the match needs a numeric dbid.
                            if (Int32.Parse(child.Attributes.Item(i).Value) == dbid)
                            {
                                for (XmlNode node2 = child.FirstChild; node2 != null; node2 = node2.NextSibling)
                                {
                                    if (node2.NodeType != XmlNodeType.Element)
                                    {
                                        continue;
                                    }
                                    ItemData data = new ItemData();
                                    for (int j = 0; j < node2.Attributes.Count; j++)
                                    {
                                        switch (node2.Attributes.Item(j).Name)
                                        {
                                            case "id":
                                                // An item without an id keeps -1, and one without a
                                                // value keeps an empty name. A non-numeric id throws
                                                // here as well.
                                                data.Id = Int32.Parse(node2.Attributes.Item(j).Value);
                                                break;
                                            case "value":
                                                data.Name = node2.Attributes.Item(j).Value.ToString();
                                                break;
                                        }
                                    }
                                    dataItemList.Add(data);
                                }

                                // Logs every item gathered at Info level, one line per item.
                                foreach (ItemData data2 in dataItemList)
                                {
                                    if (_logWrite != null)
                                    _logWrite.Info(string.Format("{0} Item_ID={1} Item_Name={2}"
                                        , LogWriter.GetMethodName(MethodInfo.GetCurrentMethod()), data2.Id, data2.Name));
                                }

                                return 0;
                            }
                        }
                    }
                }
            }
            // Reaching here means no block matched the dbid. ret is still 0, so the data type is
            // added with an empty item list.
            return ret;
        }

        private string GetPluginInstallPath()
        {
            // Appends "/../plugin/" to the directory returned by FileController.GetAppDirectory,
            // so plugins are read from a plugin folder next to that directory.
            return FileController.GetAppDirectory() + @"/../plugin/";
        }

    }
}
