/*
 * Loads an XML item-name definition file into an in-memory table of id, name and file_type, then
 * answers lookups from it. The constructor only records the path and the element name to look for.
 * ReadItemNames must run before GetItemName or GetIdList, because it creates the table they scan.
 * It keeps each item_name element found between a start and end tag of that element name, tagged
 * with that element's file_type attribute.
 */
using System;
using System.IO;
using System.Data;
using System.Xml;
using Talsaro.App.Common;
using System.Collections.Generic;
using System.Reflection;

namespace Talsaro.App.DataManagerUtility
{
    public class ItemNames
    {
        private string _filePath;
        private string _name;
        /// <summary>
        /// Stays null until ReadItemNames runs; the lookup methods iterate it directly, so calling
        /// them first throws NullReferenceException.
        /// </summary>
        private DataTable _dtItemName = null;

        /// <summary>
        /// 項目名称定義ファイルの情報を設定します。
        /// </summary>
        /// <param name="filePath">項目名称定義ファイルのパス</param>
        /// <param name="name">項目名称定義ファイルの要素名</param>
        public ItemNames(string filePath, string name)
        {
            _filePath = filePath;
            _name = name;
        }

        /// <summary>
        /// 読み込み
        /// </summary>
        /// <param name="logWrite">logWrite</param>
        /// <returns>戻り値</returns>
        public int ReadItemNames(ref LogWriter logWrite)
        {
            FileStream fs = null;
            XmlTextReader reader = null;
            int ret;

            // Return codes are 0 for success, 1 for an error while reading or parsing, 2 when the
            // file is not found and 3 when it exists but cannot be opened.
            try
            {
                // A new table replaces any earlier one on each call, so rows never build up across
                // reads. It is created before the existence check, so a missing file still leaves
                // an empty table for the lookups.
                _dtItemName = new DataTable();
                _dtItemName.Columns.Add("id", typeof(String));
                _dtItemName.Columns.Add("name", typeof(String));
                _dtItemName.Columns.Add("file_type", typeof(String));

                // ファイル存在チェック
                if (!File.Exists(_filePath))
                {
                    // ファイルが見つからない
                    ret = 2;
                    if (logWrite != null)
                    {
                        logWrite.Error(String.Format("{0} file not found. path={1} ret={2}",
                            LogWriter.GetMethodName(MethodInfo.GetCurrentMethod()), _filePath, ret));
                    }
                    return ret;
                }

                // Opening is wrapped on its own so that an open failure returns 3 rather than 1.
                // FileShare.ReadWrite lets the open succeed while another process has the file
                // open for writing.
                try
                {
                    // ファイルを開く
                    fs = new FileStream(
                       _filePath,
                       FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    reader = new XmlTextReader(fs);
                    // With no resolver, external resources the file refers to, such as a DTD, are
                    // not fetched.
                    reader.XmlResolver = null;

                }
                catch (Exception e)
                {
                    // ファイルは存在するがオープンに失敗
                    ret = 3;
                    if (logWrite != null)
                    {
                        logWrite.Error(String.Format("{0} file open error. path={1} ({2}) ret={3}",
                            LogWriter.GetMethodName(MethodInfo.GetCurrentMethod()), _filePath, e.Message, ret));
                    }
                    // 念のためクローズしておく
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    if (fs != null)
                    {
                        fs.Close();
                    }
                    return ret;
                }

                // isFindNameElement is true only between the start and end tags named _name, and
                // fileType holds that element's file_type for the rows added meanwhile. Several
                // such elements may appear, each adding its own rows.
                bool isFindNameElement = false;
                string fileType = String.Empty;

                // 定義ファイルを読み込み
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (reader.Name == _name)
                            {
                                // 開始要素を見つけた
                                isFindNameElement = true;

                                // タイプ属性取得
                                fileType = reader.GetAttribute("file_type");
                            }
                            else if (reader.Name == "item_name")
                            {
                                if (isFindNameElement)
                                {
                                    DataRow newRow = _dtItemName.NewRow();
                                    // Attributes are read by position, not by name: the first
                                    // becomes id and the second becomes name, so swapping them in
                                    // the XML swaps the columns. An item_name with fewer than two
                                    // attributes throws, and the read returns 1.
                                    newRow["id"] = reader.GetAttribute(0);
                                    newRow["name"] = reader.GetAttribute(1);
                                    newRow["file_type"] = fileType;
                                    _dtItemName.Rows.Add(newRow);
                                }
                            }
                            break;
                        case XmlNodeType.EndElement:
                            if (reader.Name == _name)
                            {
                                // 終了要素を見つけた
                                isFindNameElement = false;
                                fileType = String.Empty;
                            }
                            break;
                        default:
                            break;
                    }
                }

                if (reader != null)
                {
                    reader.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
            catch (Exception e)
            {
                // Rows added before a parse error stay in the table, so after a result of 1 the
                // lookups may see a partial list.
                ret = 1;    // ファイル読み時にエラーが発生した
                if (logWrite != null)
                {
                    logWrite.Error(String.Format("{0} internal error. ({1}) ret={2}",
                        LogWriter.GetMethodName(MethodInfo.GetCurrentMethod()), e.Message, ret));
                }
                // 念のためクローズしておく
                if (reader != null)
                {
                    reader.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
                return ret;
            }

            return 0;
        }

        /// <summary>
        /// 指定されたIDより項目名称を検索し該当の項目名称を返します。
        /// </summary>
        /// <param name="id">項目名称ID</param>
        /// <returns>項目名称</returns>
        public virtual string GetItemName(string id)
        {
            foreach (DataRow row in _dtItemName.Rows)
            {
                // Linear scan where the first match wins: if an id appears twice, the earlier
                // row's name is returned. An unknown id gives String.Empty, not null.
                if ((string)row["id"] == id)
                {
                    return (string)row["name"];
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// 指定された標準データファイルの最大形式より項目名称IDリストを返します。
        /// </summary>
        /// <param name="fileType">標準データファイルの最大形式</param>
        /// <returns>項目名称IDリスト</returns>
        public virtual List<string> GetIdList(string fileType)
        {
            List<string> idList = new List<string>();

            foreach (DataRow row in _dtItemName.Rows)
            {
                // Exact, case-sensitive match on file_type. Ids come back in file order with
                // duplicates kept, and a type with no rows yields an empty list.
                if ((string)row["file_type"] == fileType)
                {
                    idList.Add((string)row["id"]);
                }
            }

            return idList;
        }
    }
}
