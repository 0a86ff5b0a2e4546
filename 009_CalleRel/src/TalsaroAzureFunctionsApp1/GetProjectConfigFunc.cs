/*
 * Serves an admin HTTP POST that returns a project configuration XML file as a string, trimmed to
 * what the caller asked for. Run parses the request and calls GetProjectConfigString, which
 * resolves the project file name from CurrentProject.ini through GetProjectFileName, loads the
 * file with OpenProjectConfig, prunes it in EditProjectConfigXml, and serializes the result. Each
 * step runs only if the previous one returned Successful, so the first failing status is the one
 * reported and the string stays empty. EditProjectConfigXml narrows the tree by server, driver and
 * group IDs and by the signal, alarm and group bits of ResponseType, using FindNodeById and
 * RemoveNoMatchId.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Linq;

using Microsoft.Azure.Functions.Worker;
using Microsoft.Azure.Functions.Worker.Http;

using Talsaro.App.DaldaVik;
using Talsaro.Utility.Log;
using System.Xml;

namespace Talsaro.App.CalleRel
{
    public class GetProjectConfigFunc
    {

        public GetProjectConfigFunc() {
        }

        /// <summary>
        /// リクエストを処理し、指定した条件に基づいてプロジェクト構成情報を取得して返します。
        /// </summary>
        /// <remarks>このメソッドは HTTP POST リクエストを処理し、リクエスト データを解析して必要な構成
        /// 情報を取得します。ResponseType のビット (1:シグナル, 2:アラーム, 4:グループ) に応じて構成情報を編集します。
        /// リクエストが無効な場合や例外が発生した場合は、応答のステータスにエラーが設定されます。
        /// </remarks>
        /// <param name="req">リクエストの内容を含む HTTP リクエストデータ。POST メソッドが使用され、リクエストボディにはプロジェクト構成の
        /// 取得条件を含む JSON データが必要です。</param>
        /// <returns>プロジェクト構成情報と処理結果のステータスを JSON で含む HTTP 応答。</returns>
        [Function("GetProjectConfig")]
        public async Task<HttpResponseData> Run([HttpTrigger(AuthorizationLevel.Admin, "post")] HttpRequestData req)
        {
            // ログ出力
            LogCloudWriter.Log("GetHistData HTTP request.");

            HttpResponseData response = req.CreateResponse();
            GetProjectConfigResponse ret = new GetProjectConfigResponse();
            try
            {
                // リクエストを受信
                GetProjectConfigRequest request = ConvertUtil.GetRequestDataFromHttp<GetProjectConfigRequest>(req);
                LogCloudWriter.Log("\nGetProjectConfigRequest" + ':' + (request==null ? "null" : request.ToString()));
                if( request == null )
                {
                    ret.Status = (int)CloudDefine.ResponceStatusEnum.InvalidData;
                    await response.WriteAsJsonAsync(ret);
                    return response;
                }
                AbsCloudStorageAdapter storageAdapter = AzureDefine.GetInitStorageAdapter(request);

                // プロジェクト構成情報を取得
                string projectConfigString;
                // The out string is string.Empty on every non-success status, so Bytes is set to 0
                // in that case. Bytes counts the characters of the string, not its encoded bytes.
                ret.Status = GetProjectConfigString(storageAdapter, request, out projectConfigString);

                // プロジェクト構成情報をレスポンスに設定
                ret.Bytes = projectConfigString.Length;
                ret.ProjectConfigString = projectConfigString;

            }
            catch(Exception e)
            {
                LogCloudWriter.Error("GetProjectConfigFunc::Run() exception=<{0}>", e.Message);
                // An exception thrown before the assignments above leaves ProjectConfigString and
                // Bytes unset on the response.
                ret.Status = (int)CloudDefine.ResponceStatusEnum.ProccessingFailure;
            }
            LogCloudWriter.Log("\nGetProjectConfigResponse" + ':' + ret.ToString());
            await response.WriteAsJsonAsync(ret);
            return response;
        }

        /// <summary>
        /// HTTPリクエストからプロジェクト構成ファイルの内容を取得し、戻り値に設定します。
        /// </summary>
        private int GetProjectConfigString(AbsCloudStorageAdapter storageAdapter, GetProjectConfigRequest request, out string projectConfigString)
        {
            int status = 0;
            projectConfigString = string.Empty;

            // カレントプロジェクト設定ファイルを確認してプロジェクトファイル名を取得
            string currentProjectFile = request.AzureTalsaroHome + CloudDefine.TalsaroConfMngPath + "/" + "CurrentProject.ini";
            string projectFileName = null;
            // A null or empty SettingId is replaced inside GetProjectFileName by the current
            // project's id from the same ini file.
            status = GetProjectFileName(storageAdapter, currentProjectFile, request.SettingId, ref projectFileName);

            // プロジェクトファイルを読み込み
            System.Xml.XmlDocument doc=null;
            if( status == (int)CloudDefine.ResponceStatusEnum.Successful )
            {
                status = OpenProjectConfig(storageAdapter, projectFileName, out doc);
            }

            // プロジェクト構成情報を編集
            if( status == (int)CloudDefine.ResponceStatusEnum.Successful )
            {
                // ResponseType is cast to int so its bits can be tested. The three IDs are
                // strings, and an empty one means no filtering at that level.
                status = EditProjectConfigXml(doc, (int)request.ResponseType, request.ServerId, request.DriverId, request.GroupId);
            }

            // XMLを先頭3バイトを除いて文字列に変換
            if( status == (int)CloudDefine.ResponceStatusEnum.Successful )
            {
                byte[] bytes = null;
                using (MemoryStream xmlStream = new MemoryStream())
                using(MemoryStream outStream = new MemoryStream())
                {
					doc.Save(xmlStream);
					byte[] xmlBytes = xmlStream.ToArray();
					// Decoding starts after the first three bytes, the length of a UTF-8 byte
					// order mark, so the returned string begins at the XML text itself.
					string xmlString = Encoding.UTF8.GetString(xmlBytes,3,xmlBytes.Length-3);
					bytes = Encoding.UTF8.GetBytes(xmlString);
					outStream.Write(bytes, 0, bytes.Length);
                    projectConfigString = ConvertUtil.GetStringFromStream(outStream);
                }
            }

            return status;
        }

        /// <summary>
        /// 指定した ini ファイルから設定IDに対応するプロジェクトファイル名を取得します。
        /// </summary>
        private int GetProjectFileName(AbsCloudStorageAdapter storageAdapter, string iniFileName ,string settingId, ref string projectFileName)
        {
            int status = (int)CloudDefine.ResponceStatusEnum.Successful;
            if( storageAdapter.ExistsPath(iniFileName) == true)
            {
                using (Stream projectStream = storageAdapter.GetBlobStream(iniFileName))
                {
                    // Only the local copy of settingId is replaced, and only when the caller
                    // passed none.
                    if( string.IsNullOrEmpty(settingId) == true )
                    {
                        settingId = CloudProfileUtil.GetProfileString("CURRNET_PROJECT", "id", string.Empty, projectStream);
                    }
                    // GetProfileString は読んだストリームを閉じるので、開き直して読む
                    projectFileName = CloudProfileUtil.GetProfileString("PROJECT_HISTORY", settingId, string.Empty, storageAdapter.GetBlobStream(iniFileName));
                    // Backslashes are turned into the platform separator so that GetFileName keeps
                    // just the last segment, which is then joined to the ini's own directory. For
                    // example, '..\ConfMng\A.xml' becomes '<ini directory>/A.xml'. A missing key
                    // gives an empty name, so the path ends in '/' and is left to
                    // OpenProjectConfig's existence check.
                    string fileDir = storageAdapter.GetDirectoryName(iniFileName);
                    projectFileName = fileDir + '/' + Path.GetFileName(projectFileName.Replace('\\', Path.DirectorySeparatorChar));   // ini の値は Windows のパス(..\ConfMng\名前)
                }
            }
            else
            {
                LogCloudWriter.Error("GetProjectConfigFunc::GetProjectFileName() Not Found File:" + iniFileName);
                // A missing ini gives NoProjectFile, whereas a missing project file in
                // OpenProjectConfig gives ProccessingFailure.
                status = (int)CloudDefine.ResponceStatusEnum.NoProjectFile;
            }
            return status;
        }

        /// <summary>
        /// 指定したプロジェクトファイルを読み込み、XmlDocument オブジェクトを操作可能な状態にします。
        /// </summary>
        private int OpenProjectConfig(AbsCloudStorageAdapter storageAdapter, string projectFileName, out System.Xml.XmlDocument doc)
        {
            doc = null;
            // プロジェクトファイルを読み込み
            if ( storageAdapter.ExistsPath(projectFileName) == true)
            {
                using (Stream configFileStream = storageAdapter.GetBlobStream(projectFileName))
                {
                    doc = new XmlDocument();
                    // With no resolver set, loading does not fetch external DTDs or entities that
                    // the file refers to.
                    doc.XmlResolver = null;
                    doc.Load(configFileStream);
                }
            }
            else
            {
                LogCloudWriter.Error("GetProjectConfigFunc::GetProjectFileName() Not Found File:" + projectFileName);
                return (int)CloudDefine.ResponceStatusEnum.ProccessingFailure;
            }

            return (int)CloudDefine.ResponceStatusEnum.Successful;
        }

        /// <summary>
        /// レスポンスタイプによって編集する XML を編集します。
        /// </summary>
        private int EditProjectConfigXml(System.Xml.XmlDocument doc, int responseType, string serverId, string driverId, string groupId)
        {
            // The bits are flags: 1 keeps signals, 2 keeps alarms, 4 keeps groups. For example,
            // with ResponseType 5, 5&1=1 and 5&4=4 keep signals and groups, while 5&2=0 drops
            // every driver's alarms.
            bool IsSignalIncluded = (responseType & 1) == 1;
            bool IsAlarmIncluded = (responseType & 2) == 2;
            bool IsSetBoundIncluded = (responseType & 4) == 4;

            System.Xml.XmlNode serverNode = null;
            // With a server ID, every other server is removed first, so the lookup can only find
            // the match. If no server matches, all servers are gone and the method stops with
            // NoTargetId.
            if( string.IsNullOrEmpty(serverId)==false )
            {
                RemoveNoMatchId(doc, "/project/servers/server", serverId);
                serverNode = FindNodeById(doc, "project/servers/server", serverId);
                if( serverNode == null )
                {
                    LogCloudWriter.Error("GetProjectConfigFunc::EditProjectConfigXml() serverId is not exists serverId={0}", serverId);
                    return (int)CloudDefine.ResponceStatusEnum.NoTargetId;
                }
            }
            XmlNode driverNode = null;
            // Driver filtering works inside serverNode, so it needs a server ID. A driver ID given
            // without a server ID is ignored.
            if( string.IsNullOrEmpty(serverId)==false && string.IsNullOrEmpty(driverId)==false )
            {
                RemoveNoMatchId(serverNode, "drivers/driver", driverId);
                driverNode = FindNodeById(serverNode, "drivers/driver", driverId);
                if( driverNode == null )
                {
                    LogCloudWriter.Error("GetProjectConfigFunc::EditProjectConfigXml() driverId is not exists driverId={0}", driverId);
                    return (int)CloudDefine.ResponceStatusEnum.NoTargetId;
                }
            }

            // Alarm removal covers every driver still in the document, whatever IDs were given.
            if( IsAlarmIncluded == false )
            {
                foreach(XmlNode node in doc.SelectNodes("project/servers/server/drivers/driver"))
                {
                    XmlNode alarmsNode = node.SelectSingleNode("alarms");
                    if( alarmsNode != null )
                    {
                        node.RemoveChild(alarmsNode);
                    }
                }
            }

            // The group node is looked up before the groups elements may be removed below. This
            // lets signal filtering still read its collect list after the node has been detached.
            XmlNode groupNode = null;
            if( string.IsNullOrEmpty(serverId)==false && string.IsNullOrEmpty(driverId)==false && string.IsNullOrEmpty(groupId)==false )
            {
                groupNode = FindNodeById(driverNode, "groups/group", groupId);
                if( groupNode == null )
                {
                    LogCloudWriter.Error("GetProjectConfigFunc::EditProjectConfigXml() groupId is not exists groupId={0}", groupId);
                    return (int)CloudDefine.ResponceStatusEnum.NoTargetId;
                }
            }
            // When the groups bit is set, only the requested group stays if all three IDs were
            // given; otherwise all groups stay. When the bit is clear, each driver's whole groups
            // element is dropped.
            if( IsSetBoundIncluded == true )
            {
                if( string.IsNullOrEmpty(serverId)==false && string.IsNullOrEmpty(driverId)==false && string.IsNullOrEmpty(groupId)==false )
                {
                    RemoveNoMatchId(driverNode, "groups/group", groupId);
                }
            }
            else
            {
                foreach(XmlNode node in doc.SelectNodes("project/servers/server/drivers/driver"))
                {
                    XmlNode groupsNode = node.SelectSingleNode("groups");
                    if( groupsNode != null )
                    {
                        node.RemoveChild(groupsNode);
                    }
                }
            }

            if( IsSignalIncluded == true )
            {
                System.Collections.Generic.List<string> collectList = null;
                // Signal narrowing needs all three IDs. Then only driver signals whose id appears
                // as a signal_id in the group's signals/collect entries are kept. For example,
                // collects 'S1' and 'S3' against signals S1, S2 and S3 leave S1 and S3. Without
                // all three IDs, every signal stays.
                if( string.IsNullOrEmpty(serverId) == false && string.IsNullOrEmpty(driverId) == false && string.IsNullOrEmpty(groupId) == false )
                {
                    collectList = new System.Collections.Generic.List<string>();
                    foreach(XmlNode node in groupNode.SelectNodes("signals/collect"))
                    {
                        collectList.Add(node.Attributes["signal_id"].Value);
                    }
                }
                if( string.IsNullOrEmpty(serverId) == false && string.IsNullOrEmpty(driverId) == false && string.IsNullOrEmpty(groupId) == false )
                {
                    // The matches are copied to a list before any removal, so deleting nodes
                    // doesn't disturb the sequence being walked.
                    foreach(XmlNode node in driverNode.SelectNodes("signals/signal").Cast<XmlNode>().ToList())
                    {
                        if( collectList.Contains(node.Attributes["id"].Value) == false )
                        {
                            node.ParentNode.RemoveChild(node);
                        }
                    }
                }
            }
            else
            {
                foreach(XmlNode node in doc.SelectNodes("project/servers/server/drivers/driver"))
                {
                    XmlNode signalsNode = node.SelectSingleNode("signals");
                    if( signalsNode != null )
                    {
                        node.RemoveChild(signalsNode);
                    }
                }
            }
            return (int)CloudDefine.ResponceStatusEnum.Successful;
        }

        /// <summary>
        /// Returns the first node under targetNode that matches xpath and has an id attribute equal
        /// to id, or null. Nodes without an id attribute are skipped.
        /// </summary>
        private static XmlNode FindNodeById(System.Xml.XmlNode targetNode, string xpath, string id)
        {
            foreach(XmlNode node in targetNode.SelectNodes(xpath))
            {
                XmlAttribute idAttribute = node.Attributes["id"];
                if( idAttribute != null && idAttribute.Value == id )
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes every node matched by xpath whose id differs from the given one, and is called
        /// for servers, drivers and groups alike. A matched node without an id attribute makes the
        /// Value access throw, which Run reports as ProccessingFailure.
        /// </summary>
        private static void RemoveNoMatchId(System.Xml.XmlNode targetNode, string xpath, string serverId)
        {
            // The matches are copied into a list first, so removing nodes doesn't change the node
            // list being enumerated.
            foreach(XmlNode node in targetNode.SelectNodes(xpath).Cast<XmlNode>().ToList())
            {
                if( node.Attributes["id"].Value != serverId)
                {
                    node.ParentNode.RemoveChild(node);
                }
            }
        }
    }
}
