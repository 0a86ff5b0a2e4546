/*
 * Reads one job's settings out of a project-definition XmlDocument into a tree of plain data
 * classes. GetJobInformation walks the "job" elements under the root's "jobs" node, matches the id
 * attribute, and hands the matching node to CreateJobData. CreateJobData reads the job's
 * attributes, then sends each known child element to a helper that fills one part of JobData.
 * Unknown attributes and elements are ignored. An integer that is present but fails to parse
 * becomes 0, because TryParse writes 0 on failure; an absent value keeps its -1 default.
 */
using Talsaro.App.Common;
using Microsoft.Win32;
using System;
using System.Security.Cryptography;
using System.Xml;
using System.Collections.Generic;

namespace Talsaro.App.DataManagerUtility
{
    /// <summary>
    /// Holds only nested data types and static parsing methods; no instance is created.
    /// </summary>
    public class JobInformation
    {
        /// <summary>
        /// Filled from the attributes of a job's "plugintype" element.
        /// </summary>
        public class PluginData
        {
            public string Name = "";
            public int Type = -1;
            public int Icon = -1;
        }
        /// <summary>
        /// One "datatype" element inside a "drive". Del is true only when the del attribute reads
        /// "true" in any letter case.
        /// </summary>
        public class DatatypeData
        {
            public bool Del;
            public int Id = -1;
            public string DbTblName = "";
            public string DateColumnName = "";
            public int MSecOrLessUnit = -1;
            public string MSecOrLessColumnName = "";
            /// <summary>
            /// Holds one entry per "field" child element, in document order.
            /// </summary>
            public List<DbPluginField> FiledList = new List<DbPluginField>();
        }

        /// <summary>
        /// One "field" element. Each property is left as an empty string when its attribute is
        /// absent.
        /// </summary>
        public class DbPluginField
        {
            public string Name = "";
            public string DbTypeString = "";
            public string NewName = "";
            public string TypeString = "";
        }

        /// <summary>
        /// One "drive" element together with its datatype children.
        /// </summary>
        public class DriveData
        {
            public string Name = "";
            public int Id = -1;
            public List<DatatypeData> DatatypeData = new List<DatatypeData>();
        }

        /// <summary>
        /// Filled from the attributes of a "jobinfo" element; Startdate is kept as the raw
        /// attribute text.
        /// </summary>
        public class JobinfoData
        {
            public int Type = -1;
            public string Startdate = "";
            public int Interval = -1;
            public int Intervalunit = -1;
        }
        /// <summary>
        /// Root of the parsed job. The nested objects and lists are created with the instance, so
        /// the helpers can fill them in place.
        /// </summary>
        public class JobData
        {
            public bool Del;
            public string Name = "";
            public int Id = -1;
            public string Createdate = "";
            public string Update = "";
            public PluginData PluginData = new PluginData();
            public string Host = "";
            public int Portno = -1;
            public string Getfolderpath = "";
            public List<DriveData> DriveData = new List<DriveData>();
            public JobinfoData JobinfoData = new JobinfoData();
            public int DbProductId = -1;
            public int DbAuthMode = -1;
            public string DbName = "";
            /// <summary>
            /// A struct; it stays default, with null strings, when the job has no "auth" element.
            /// </summary>
            public AuthData AuthInfo;
            /// <summary>
            /// A struct; it stays default when the job has no "uploadFile" element.
            /// </summary>
            public UploadFileInfo UploadFile;
        }
        public struct AuthData
        {
            public string UserId;
            public string Password;
        }

        public struct UploadFileInfo
        {
            public string FileName;
            public string RepositoryPath;
            public string LocalPath;
        }

        /// <summary>
        /// Returns 0 when a job with this id is found and parsed, and 1 when there is no match,
        /// including when the root or "jobs" node is missing. jobData is replaced with a new object
        /// only when a match is found; otherwise the caller's value is kept.
        /// </summary>
        public static int GetJobInformation(int jobId, ref XmlDocument projectDefine, ref JobData jobData)
        {
            XmlNode rootNode = null;
            XmlNode jobs = null;
            XmlNode jobNode = null;
            bool bFind = false;

            int ret = 0;
            if (ret == 0)
            {
                rootNode = projectDefine.DocumentElement;
                if (rootNode != null)
                {
                    // Only a direct "jobs" child of the document element is searched, not deeper
                    // descendants.
                    jobs = rootNode.SelectSingleNode("jobs");
                }

                if ((jobs != null) && (jobs.HasChildNodes))
                {
                    jobNode = jobs.FirstChild;
                }
            }

            if (ret == 0 && jobNode != null)
            {
                while (jobNode != null && ret == 0)
                {
                    // The first matching element wins; text and comment nodes are skipped by the
                    // NodeType check.
                    if (jobNode.NodeType == XmlNodeType.Element && jobNode.Name == "job" && GetJobId(ref jobNode) == jobId)
                    {
                        // A fresh JobData makes sure that lists such as DriveData start empty and
                        // keep no entries from the caller's earlier object.
                        jobData = new JobData();
                        ret = CreateJobData(ref jobNode, ref jobData);

                        bFind = true;
                        break;
                    }

                    jobNode = jobNode.NextSibling;
                }
            }

            // A found job keeps CreateJobData's result, which is 0 with the helpers shown.
            if (ret == 0 && !bFind)
            {//該当するJobがない
                ret = 1;
            }

            return ret;
        }

        /// <summary>
        /// A job without an id attribute returns -1; an id that does not parse returns 0.
        /// </summary>
        private static int GetJobId(ref XmlNode jobNode)
        {
            string data = "";
            int i = 0, id = -1;

            for (i = 0; i < jobNode.Attributes.Count; i++)
            {
                data = jobNode.Attributes.Item(i).Value;

                switch (jobNode.Attributes.Item(i).Name)
                {
                    case "id":
                        Int32.TryParse(data, out id);
                        break;
                }
            }
            return id;
        }

        /// <summary>
        /// Attributes are read first, then the child elements in document order. When a child
        /// element repeats, a scalar setting takes the last value, while each "drive" is appended.
        /// </summary>
        private static int CreateJobData(ref XmlNode jobNode, ref JobData jobData)
        {
            XmlNode node = null;
            string data = "";
            int i, ret = 0;

            if (ret == 0)
            {
                for (i = 0; i < jobNode.Attributes.Count; i++)
                {
                    data = jobNode.Attributes.Item(i).Value;
                    switch (jobNode.Attributes.Item(i).Name)
                    {
                        case "name":
                            jobData.Name = data;
                            break;
                        case "id":
                            Int32.TryParse(data, out jobData.Id);
                            break;
                        case "createdate":
                            jobData.Createdate = data;
                            break;
                        case "update":
                            jobData.Update = data;
                            break;
                        case "del":
                            // ToUpper makes the comparison case-insensitive, so "True" and "TRUE"
                            // both set Del.
                            if (data.ToUpper() == "TRUE")
                            {
                                jobData.Del = true;
                            }
                            else
                            {
                                jobData.Del = false;
                            }
                            break;
                    }
                }
            }


            if (ret == 0)
            {
                // With no children, node stays null and the loop below does not run.
                if (jobNode.HasChildNodes)
                {
                    node = jobNode.FirstChild;
                }

                while (node != null && ret == 0)
                {
                    if (node.NodeType == XmlNodeType.Element && ret == 0)
                    {
                        switch (node.Name)
                        {
                            // A second "plugintype" element updates the same PluginData object,
                            // replacing only the attributes it carries.
                            case "plugintype":
                                ret = GetPluginData(ref node, ref jobData.PluginData);
                                break;
                            case "getfolderpath":
                                jobData.Getfolderpath = node.InnerText;
                                break;
                            case "host":
                                jobData.Host = node.InnerText;
                                break;
                            case "portno":
                                Int32.TryParse(node.InnerText, out jobData.Portno);
                                break;
                            // Each "drive" element adds one more DriveData to the list.
                            case "drive":
                                ret = GetDriveData(ref node, ref jobData.DriveData);
                                break;
                            case "jobinfo":
                                ret = GetJobInfoData(ref node, ref jobData.JobinfoData);
                                break;
                            // The element name is matched case-sensitively, so "uploadfile" is
                            // ignored.
                            case "uploadFile":
                                ret = GetUploadFileData(node, out jobData.UploadFile);
                                break;
                            case "dbproduct":
                                int.TryParse(node.InnerText, out jobData.DbProductId);
                                break;
                            case "authmode":
                                int.TryParse(node.InnerText, out jobData.DbAuthMode);
                                break;
                            case "dbname":
                                jobData.DbName = node.InnerText;
                                break;
                            // Replaces the whole AuthInfo struct, so the last "auth" element wins.
                            case "auth":
                                ret = GetAuthInfo(node, out jobData.AuthInfo);
                                break;                            
                            default:
                                break;
                        }
                    }
                    node = node.NextSibling;
                }
            }

            return ret;
        }

        /// <summary>
        /// Always returns 0. A missing type or icon keeps -1, while an unparsable one becomes 0.
        /// </summary>
        private static int GetPluginData(ref XmlNode pluginNode, ref PluginData data)
        {
            string tmpStr = "";
            int i = 0, ret = 0;

            if (ret == 0)
            {
                for (i = 0; i < pluginNode.Attributes.Count; i++)
                {
                    tmpStr = pluginNode.Attributes.Item(i).Value;
                    switch (pluginNode.Attributes.Item(i).Name)
                    {
                        case "name":
                            data.Name = tmpStr;
                            break;
                        case "type":
                            Int32.TryParse(tmpStr, out data.Type);
                            break;
                        case "icon":
                            Int32.TryParse(tmpStr, out data.Icon);
                            break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds one DriveData from the node and appends it to driveList. It returns 0 with the
        /// helpers shown, since GetDataTypeData does as well.
        /// </summary>
        private static int GetDriveData(ref XmlNode driveNode, ref List<DriveData> driveList)
        {
            XmlNode node = null;

            // A new object for each drive element, so entries in driveList never share a
            // DatatypeData list.
            DriveData data = new DriveData();

            string tmpStr = "";
            int i = 0, ret = 0;

            if (ret == 0)
            {
                for (i = 0; i < driveNode.Attributes.Count; i++)
                {
                    tmpStr = driveNode.Attributes.Item(i).Value;
                    switch (driveNode.Attributes.Item(i).Name)
                    {
                        case "name":
                            data.Name = tmpStr;
                            break;
                        case "id":
                            Int32.TryParse(tmpStr, out data.Id);
                            break;
                    }
                }
            }

            if (ret == 0)
            {
                if (driveNode.HasChildNodes)
                {
                    node = driveNode.FirstChild;
                }

                while (node != null && ret == 0)
                {
                    // Only "datatype" element children are read; any other element under a drive
                    // is skipped.
                    if (node.NodeType == XmlNodeType.Element && ret == 0 && node.Name == "datatype")
                    {
                        ret = GetDataTypeData(ref node, ref data.DatatypeData);
                    }
                    node = node.NextSibling;
                }
            }

            if (ret == 0)
            {
                driveList.Add(data);
            }

            return ret;
        }

        /// <summary>
        /// Reads a datatype's attributes and its "field" children, then appends the result to
        /// datatypeList.
        /// </summary>
        private static int GetDataTypeData(ref XmlNode datatypeNode, ref List<DatatypeData> datatypeList)
        {
            DatatypeData data = new DatatypeData();
            string tmpStr = "";
            int i = 0, ret = 0;

            if (ret == 0)
            {
                for (i = 0; i < datatypeNode.Attributes.Count; i++)
                {
                    tmpStr = datatypeNode.Attributes.Item(i).Value;
                    switch (datatypeNode.Attributes.Item(i).Name)
                    {
                        case "id":
                            Int32.TryParse(tmpStr, out data.Id);
                            break;
                        case "del":
                            if (tmpStr.ToUpper() == "TRUE")
                            {
                                data.Del = true;
                            }
                            else
                            {
                                data.Del = false;
                            }
                            break;
                        case "dbtablename":
                            data.DbTblName = tmpStr;
                            break;
                        case "dbdatecolname":
                            data.DateColumnName = tmpStr;
                            break;
                        case "dbmsecorlessunit":
                            Int32.TryParse(tmpStr, out data.MSecOrLessUnit);
                            break;
                        case "dbmsecorlesscolname":
                            data.MSecOrLessColumnName = tmpStr;
                            break;
                    }
                }
            }


            if (datatypeNode.HasChildNodes)
            {
                foreach (XmlNode fieldNode in datatypeNode.ChildNodes)
                {
                    // Children are matched by name only; text and comment nodes have names such as
                    // "#text" and "#comment", so they are skipped here.
                    if (fieldNode.Name != "field")
                    {
                        continue;
                    }
                    var field = new DbPluginField();
                    foreach (XmlAttribute attributeValue in fieldNode.Attributes)
                    {
                        switch (attributeValue.Name)
                        {
                            case "name":
                                field.Name = attributeValue.InnerText;
                                break;
                            case "dbtype":
                                field.DbTypeString = attributeValue.InnerText;
                                break;
                            case "newname":
                                field.NewName = attributeValue.InnerText;
                                break;
                            case "type":
                                field.TypeString = attributeValue.InnerText;
                                break;
                        }
                    }
                    // Fields keep document order, and a field with no attributes is still added
                    // with empty strings.
                    data.FiledList.Add(field);
                }
            }

            if (ret == 0)
            {
                datatypeList.Add(data);
            }

            return ret;
        }

        /// <summary>
        /// Fills the given JobinfoData in place; a later "jobinfo" element overwrites only the
        /// attributes it carries.
        /// </summary>
        private static int GetJobInfoData(ref XmlNode jobinfoNode, ref JobinfoData data)
        {
            string tmpStr = "";
            int i = 0, ret = 0;

            if (ret == 0)
            {
                for (i = 0; i < jobinfoNode.Attributes.Count; i++)
                {
                    tmpStr = jobinfoNode.Attributes.Item(i).Value;
                    switch (jobinfoNode.Attributes.Item(i).Name)
                    {
                        case "type":
                            Int32.TryParse(tmpStr, out data.Type);
                            break;
                        case "startdate":
                            data.Startdate = tmpStr;
                            break;
                        case "interval":
                            Int32.TryParse(tmpStr, out data.Interval);
                            break;
                        case "intervalunit":
                            Int32.TryParse(tmpStr, out data.Intervalunit);
                            break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Always returns 0. Attributes other than userid and password are ignored, and a missing
        /// one leaves null.
        /// </summary>
        private static int GetAuthInfo(System.Xml.XmlNode node, out AuthData authInfo)
        {
            authInfo = new AuthData();

            foreach (XmlAttribute attributeValue in node.Attributes)
            {
                switch (attributeValue.Name)
                {
                    case "userid":
                        authInfo.UserId = attributeValue.Value;
                        break;
                    case "password":
                        authInfo.Password = attributeValue.Value;
                        break;
                }
            }
            return 0;
        }

        /// <summary>
        /// Always returns 0. The attributes name, path and localPath map to FileName,
        /// RepositoryPath and LocalPath, matched case-sensitively.
        /// </summary>
        private static int GetUploadFileData(System.Xml.XmlNode node, out UploadFileInfo info)
        {
            info = new UploadFileInfo();

            foreach (XmlAttribute attributeValue in node.Attributes)
            {
                switch (attributeValue.Name)
                {
                    case "name":
                        info.FileName = attributeValue.Value;
                        break;
                    case "path":
                        info.RepositoryPath = attributeValue.Value;
                        break;
                    case "localPath":
                        info.LocalPath = attributeValue.Value;
                        break;
                }
            }
            return 0;
        }
    }
}
