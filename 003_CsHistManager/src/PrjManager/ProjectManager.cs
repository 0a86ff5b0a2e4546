/*
 * Loads a project configuration (.mpj) file and keeps the resulting ProjectConfig for later
 * retrieval. LoadProject(int) looks up the file name for a configuration number in the
 * PROJECTFILE_INFO section of TalsaroProject.lst, then hands the combined path to
 * LoadProject(string), which parses it with TalsaroXmlReader. GetProjectConfig returns null until
 * a load succeeds, and a failed load leaves the earlier configuration in place. The static
 * properties expose the history server host from Define and whether it names another machine.
 */
using System;
using System.IO;
using System.Text;
using Talsaro.App.Common;
using Talsaro.App.Parser;
using Talsaro.Utility.Log;

namespace Talsaro.App.PrjManager
{
    /// <summary>
    /// プロジェクト設定ファイル(.mpj)の読み込みを行う。
    /// 設定ファイルは データフォルダ(TALSARO_DATA_HOME)\Conf\ConfMng にあり、
    /// TalsaroProject.lst の [PROJECTFILE_INFO] が設定ファイル番号とファイル名を対応付ける。
    /// </summary>
    public class ProjectManager
    {
        /// <summary>読み込んだプロジェクト設定</summary>
        private ProjectConfig projectConfig = null;

        /// <summary>
        /// 履歴サーバが別の PC か(Define.TARGET_SERVER_HOST が localhost でもこの PC の名前でもない)
        /// </summary>
        public static bool IsRemoteHostTarget
        {
            get
            {
                string host = TargetServerHost;
                // Comparison ignores case, so "LOCALHOST" or this PC's name in any case counts as
                // local. An empty or null host also counts as local.
                return !string.IsNullOrEmpty(host)
                    && string.Compare(host, "localhost", true) != 0
                    && string.Compare(host, Environment.MachineName, true) != 0;
            }
        }

        /// <summary>履歴サーバのホスト名</summary>
        public static string TargetServerHost
        {
            get { return Define.TARGET_SERVER_HOST; }
        }

        /// <summary>
        /// 設定ファイル管理フォルダ(Conf\ConfMng)を取得する。
        /// </summary>
        private static string GetConfMngDir()
        {
            return Path.Combine(Path.Combine(Environment.GetEnvironmentVariable("TALSARO_DATA_HOME") ?? string.Empty, "Conf"), "ConfMng");
        }

        /// <summary>
        /// 設定ファイル番号のプロジェクト設定ファイル名(Conf\ConfMng からの相対パス)を取得する。
        /// </summary>
        /// <param name="confFileId">設定ファイル番号</param>
        /// <returns>ファイル名(登録がなければ空文字)</returns>
        public string GetProjectFile(int confFileId)
        {
            // The builder's capacity is passed as the buffer size for the lookup.
            StringBuilder sb = new StringBuilder(256);
            // The empty default makes a missing key return an empty string, which LoadProject(int)
            // treats as not registered.
            Win32.GetPrivateProfileString("PROJECTFILE_INFO", confFileId.ToString(), "", sb, (uint)sb.Capacity,
                Path.Combine(GetConfMngDir(), "TalsaroProject.lst"));
            return sb.ToString();
        }

        /// <summary>
        /// 設定ファイル番号のプロジェクト設定ファイルを読み込む。
        /// </summary>
        public bool LoadProject(int confFileId)
        {
            string fileName = this.GetProjectFile(confFileId);
            if (fileName.Length == 0)
            {
                LogWriter.Error("ProjectManager::LoadProject() no project file for id={0}", confFileId);
                return false;
            }
            // The registered name is relative to Conf\ConfMng, so it is joined to that folder
            // before loading.
            return this.LoadProject(Path.Combine(GetConfMngDir(), fileName));
        }

        /// <summary>
        /// プロジェクト設定ファイルを読み込む。
        /// </summary>
        public bool LoadProject(string mpjPath)
        {
            try
            {
                TalsaroXmlReader reader = new TalsaroXmlReader(mpjPath);
                // When Read returns false, the stored configuration is left unchanged.
                if (!reader.Read())
                {
                    return false;
                }
                this.projectConfig = reader.ProjectConfigObj;
                return true;
            }
            catch (Exception e)
            {
                // Any exception is logged with its message and turned into false.
                LogWriter.Error("ProjectManager::LoadProject() file={0} exception={1}", mpjPath, e.Message);
                return false;
            }
        }

        /// <summary>
        /// 読み込んだプロジェクト設定を取得する。
        /// </summary>
        public ProjectConfig GetProjectConfig()
        {
            return this.projectConfig;
        }
    }
}
