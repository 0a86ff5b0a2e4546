/*
 * Resolves, and tries to create, the folders where view-setting files are kept under
 * TALSARO_DATA_HOME\Conf\TalsaroViewer\ViewSetting. It also checks whether a file there can be
 * written and reads engineering info from a loaded view-setting XML document. GetProjectFolderPath
 * builds on GetRootFolderPath, and both return their path even when creating the folder fails.
 * ViewSettingReaderBase keeps the XmlDocument it is given and queries it on each call.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace Talsaro.App.Common
{
    /// <summary>
    /// 閲覧設定(ビュー設定)ファイルの保存先の定義
    /// 保存先は データフォルダ(TALSARO_DATA_HOME)\Conf\TalsaroViewer\ViewSetting[\ProjectNo][\JobID][\仕向地]\Project#nnnnnn
    /// </summary>
    public class ViewSettingDefine
    {
        // ファイル一覧取得処理(サブフォルダを含む)
        public static void GetAllFiles(string dir, ref ArrayList files)
        {
            // files is passed by ref, so the delegated method can add to or replace the caller's
            // list.
            GuardBandDefine.GetAllFiles(dir, ref files);
        }

        // ディレクトリパスを取得(ProjectNo, JobID, 仕向地の指定があればその下)
        public static string GetRootFolderPath(int projectId, string projectNo, string jobId, string destination)
        {
            // If TALSARO_DATA_HOME is not set, the ?? yields an empty string and the result
            // becomes the relative path Conf\TalsaroViewer\ViewSetting.
            string rootFolderPath = Path.Combine(Path.Combine(Path.Combine(Environment.GetEnvironmentVariable("TALSARO_DATA_HOME") ?? string.Empty, "Conf"), "TalsaroViewer"), "ViewSetting");
            // The optional levels are appended in the fixed order projectNo, jobId, destination.
            // For example, "P1", null, "JP" gives ...\ViewSetting\P1\JP.
            foreach (string sub in new string[] { projectNo, jobId, destination })
            {
                if (!string.IsNullOrEmpty(sub))
                {
                    rootFolderPath = Path.Combine(rootFolderPath, sub);
                }
            }

            if (Directory.Exists(rootFolderPath) == false)
            {
                try
                {
                    // Creation errors are swallowed and the path is returned either way, so
                    // callers must handle a folder that may not exist.
                    Directory.CreateDirectory(rootFolderPath);
                }
                catch
                {
                }
            }
            return rootFolderPath;
        }

        // プロジェクトフォルダパスを取得
        public static string GetProjectFolderPath(int projectId, string projectNo, string jobId, string destination)
        {
            string folderPath = GetRootFolderPath(projectId, projectNo, jobId, destination);
            // A negative projectId adds no Project# level and leaves the path at the root folder.
            // For example, 12 adds Project#000012.
            if (projectId >= 0)
            {
                folderPath = Path.Combine(folderPath, string.Format("Project#{0:000000}", projectId));
            }

            if (Directory.Exists(folderPath) == false)
            {
                try
                {
                    Directory.CreateDirectory(folderPath);
                }
                catch
                {
                }
            }
            return folderPath;
        }

        /// <summary>
        /// 閲覧設定ファイルを保存できるか(フォルダが作成でき、既存ファイルは上書きできる)
        /// </summary>
        public static bool CanSaveViewSetting(string dir, string file)
        {
            // Returns true when the file does not exist yet, or exists without the read-only
            // attribute. Any exception from creating the folder or reading the file info gives
            // false.
            try
            {
                Directory.CreateDirectory(dir);
                FileInfo info = new FileInfo(Path.Combine(dir, file));
                return !info.Exists || !info.IsReadOnly;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// 閲覧設定ファイル(XML)の読み込み
    /// エンジニアリング情報は要素 engineering_info の子要素
    /// project_name, project_id, group_name, group_id に持つ。
    /// </summary>
    public class ViewSettingReaderBase
    {
        /// <summary>
        /// Holds a reference to the caller's document, so reads see any later changes made to it.
        /// </summary>
        protected XmlDocument xmlDocument;

        public ViewSettingReaderBase(XmlDocument xmlDocument)
        {
            this.xmlDocument = xmlDocument;
        }

        /// <summary>
        /// エンジニアリング情報を読み込む
        /// </summary>
        /// <returns>エンジニアリング情報があれば true</returns>
        public bool ReadEngineeringInfo(EngineeringInfo engInfo)
        {
            // The // XPath matches engineering_info at any depth, and the first match in document
            // order is used.
            XmlNode node = this.xmlDocument.SelectSingleNode("//engineering_info");
            if (node == null)
            {
                return false;
            }
            try
            {
                // A missing name child becomes an empty string, and a missing ID child becomes -1.
                engInfo.ProjectName = node["project_name"]?.InnerText ?? string.Empty;
                engInfo.GroupName = node["group_name"]?.InnerText ?? string.Empty;
                // Non-numeric ID text makes int.Parse throw FormatException and the method return
                // false, but the names assigned above are already stored in engInfo.
                engInfo.ProjectID = node["project_id"] != null ? int.Parse(node["project_id"].InnerText) : -1;
                engInfo.GroupID = node["group_id"] != null ? int.Parse(node["group_id"].InnerText) : -1;
            }
            catch (FormatException)
            {
                return false;
            }
            return true;
        }
    }
}
