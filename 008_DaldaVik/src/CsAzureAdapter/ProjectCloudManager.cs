/*
 * Loads a project configuration from cloud storage through an AbsCloudStorageAdapter instead of
 * the local disk. Every lookup reads CurrentProject.ini under the ConfMng path built from the
 * TalsaroHome passed in. GetCurrentProjectFile reads the current id from it, GetProjectFile maps
 * an id to a file name and rebuilds the blob path, and LoadProject parses that blob with
 * TalsaroXmlReader. The ini is reopened for each lookup, and the ProjectConfig stays null until a
 * load succeeds.
 */
using System;
using System.IO;
using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using Talsaro.App.Parser;
using Talsaro.Utility.Log;

namespace Talsaro.App.PrjManager
{
    /// <summary>
    /// クラウドの TalsaroHome にあるプロジェクト設定ファイルの読み込み (ProjectManager のクラウド版)。
    /// {TalsaroHome}/Talsaro/Conf/ConfMng/CurrentProject.ini (HistoryCloudUpload がアップロードする) の
    /// [CURRNET_PROJECT] id が現在の設定ファイル番号、[PROJECT_HISTORY] 番号=..\ConfMng\設定ファイル名。
    /// </summary>
    public class ProjectCloudManager
    {
        private readonly AbsCloudStorageAdapter storageAdapter;
        private readonly string confMngDir;
        private ProjectConfig projectConfig = null;

        public ProjectCloudManager(AbsCloudStorageAdapter storageAdapter, string talsaroHome)
        {
            this.storageAdapter = storageAdapter;
            // Built by concatenation, so the cloud segment delimiter is kept and no OS path
            // separator is inserted.
            this.confMngDir = talsaroHome + CloudDefine.TalsaroConfMngPath;
        }

        private string GetCurrentProjectProfile(string section, string key)
        {
            string iniPath = this.confMngDir + CloudDefine.SegmentDelimiter + "CurrentProject.ini";
            // A missing ini yields an empty string, which every caller treats as not registered.
            if (!this.storageAdapter.ExistsPath(iniPath))
            {
                return string.Empty;
            }
            // The blob stream is disposed once the profile value has been read.
            using (Stream stream = this.storageAdapter.GetBlobStream(iniPath))
            {
                return CloudProfileUtil.GetProfileString(section, key, string.Empty, stream);
            }
        }

        /// <summary>
        /// 設定ファイル番号のプロジェクト設定ファイルのパス(登録がなければ空文字)
        /// </summary>
        public string GetProjectFile(int confFileId)
        {
            string file = GetCurrentProjectProfile("PROJECT_HISTORY", confFileId.ToString());
            if (string.IsNullOrEmpty(file))
            {
                return string.Empty;
            }
            // Keeps only the text after the last backslash or segment delimiter. For example,
            // ..\ConfMng\Project1.mpj becomes confMngDir + delimiter + Project1.mpj. A value with
            // no separator is kept whole, because LastIndexOfAny returns -1 and -1 + 1 is 0.
            return this.confMngDir + CloudDefine.SegmentDelimiter + file.Substring(file.LastIndexOfAny(new[] { '\\', CloudDefine.SegmentDelimiter }) + 1);
        }

        /// <summary>
        /// 現在のプロジェクト設定ファイルのパス(登録がなければ空文字)
        /// </summary>
        public string GetCurrentProjectFile()
        {
            int currentId;
            // A missing or non-numeric id gives an empty path instead of throwing.
            if (!int.TryParse(GetCurrentProjectProfile("CURRNET_PROJECT", "id"), out currentId))
            {
                return string.Empty;
            }
            return GetProjectFile(currentId);
        }

        public bool LoadProject(int confFileId)
        {
            string filePath = GetProjectFile(confFileId);
            if (string.IsNullOrEmpty(filePath))
            {
                LogCloudWriter.Error("ProjectCloudManager::LoadProject() no project file for id={0}", confFileId);
                return false;
            }
            return LoadProject(filePath);
        }

        public bool LoadProject(string filePath)
        {
            try
            {
                // The stream stays open while TalsaroXmlReader reads and is disposed afterwards.
                // When Read returns false, the stored configuration is left unchanged.
                using (Stream stream = this.storageAdapter.GetBlobStream(filePath))
                {
                    TalsaroXmlReader reader = new TalsaroXmlReader(stream);
                    if (!reader.Read())
                    {
                        return false;
                    }
                    this.projectConfig = reader.ProjectConfigObj;
                    return true;
                }
            }
            catch (Exception e)
            {
                // Exceptions from storage access or parsing are logged and turned into false.
                LogCloudWriter.Error("ProjectCloudManager::LoadProject() file={0} exception={1}", filePath, e.Message);
                return false;
            }
        }

        public ProjectConfig GetProjectConfig()
        {
            return this.projectConfig;
        }
    }
}
