/*
 * Writes the video viewer's INI or XML files from a ProjectConfig into a freshly created
 * directory, and can then rewrite camera IP and port entries in those INI files from a
 * ChangeNecaroku list. ChangeDGVideoViewerIniFiles expects Component.ini and DGNetAVxManager.ini
 * to exist in the directory that OutputDGVideoViewerIniFiles filled. The change path reads camera
 * IDs from the section names of Component.ini and keeps those starting with NECAROKU_ID_PREFIX.
 * For each ID it looks up the current address in each file and finds the matching change entry. It
 * then writes the new values back through the profile-string calls wrapped by Define and logs
 * every write.
 */
namespace Talsaro.App.Common
{
    using Talsaro.Utility.Log;
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class VideoUtil
    {
        // ネカロク設定に変更する対象のネットワークカメラは、
        // カメラIDの頭に
        // 以下の文字列が含まれている場合は、ネカロクを対象とする。
        private const string NECAROKU_ID_PREFIX = "0x0201";

        /// <summary>
        /// 文字列「ID」がネカロクを表すIDかを取得する。
        /// </summary>
        /// <param name="id">判定対象</param>
        public static bool IsNecarokuId(string id)
        {
            if( String.IsNullOrEmpty(id) )
            {
                return false;
            }
      
            // The match is case-sensitive and needs the prefix at the very start, so an ID that
            // contains it only further in is rejected.
            if ( id.StartsWith(NECAROKU_ID_PREFIX) )
            {
                return true;
            }
   
            return false;
        }

        /// <summary>
        /// 映像ビューワ用iniファイル出力先ディレクトリを削除する。
        /// </summary>
        /// <param name="videoViewerIniFileDir">出力先ディレクトリのパス</param>
        public static void DeleteVideoViewerIniFileDir(string videoViewerIniFileDir)
        {
            if (!System.IO.Directory.Exists(videoViewerIniFileDir))
            {
                return;
            }

            // The true flag deletes all files and subdirectories as well.
            System.IO.Directory.Delete(videoViewerIniFileDir, true); // 再帰的に削除
        }

        /// <summary>
        /// 映像ビューワ用iniファイルを出力する。
        /// X-Protectの設定がある場合は、X-Protect用のファイルを出力する。
        /// </summary>
        /// <param name="pc">プロジェクト情報設定ファイル</param>
        /// <param name="videoViewerIniFileDir">出力先ディレクトリのパス</param>
        public static void OutputDGVideoViewerIniFiles(ProjectConfig pc, string videoViewerIniFileDir)
        {
            // 出力先ディレクトリの作成の為、存在していれば削除する。
            DeleteVideoViewerIniFileDir(videoViewerIniFileDir);

            // The directory is recreated empty, so files from an earlier run do not survive into
            // the new set.
            System.IO.Directory.CreateDirectory(videoViewerIniFileDir);

            // Every file is written in Shift-JIS except COMMAP.ini, which is written as UTF-8.
            Encoding enc = Encoding.GetEncoding("SHIFT-JIS");

            // X-Protectの場合、ファイル保存は別の処理を通す。
            if (pc.HasXProtectSetting())
            {
                // ログイン情報ファイル出力
                string loginDir = System.IO.Path.Combine(videoViewerIniFileDir, "UserInfo");
                if (!System.IO.Directory.Exists(loginDir))
                {
                    System.IO.Directory.CreateDirectory(loginDir);
                } 
                FileUtil.ConvertStringToFile(pc.XProtectSettingLoginInfo, loginDir, "LoginInfo.xml", enc);

                // カメラファイル出力。
                string cameraDir = System.IO.Path.Combine(videoViewerIniFileDir, "CameraXml");
                if (!System.IO.Directory.Exists(cameraDir))
                {
                    System.IO.Directory.CreateDirectory(cameraDir);
                }

                // カメラごとにファイルを出力する。
                foreach (var pairSet in pc.XProtectSettingCameraInfos)
                {
                    // Each camera's content goes to its own file named by Value.FileName, and the
                    // dictionary key is not used for the name.
                    FileUtil.ConvertStringToFile(pairSet.Value.Value, cameraDir, pairSet.Value.FileName, enc);
                }
            }
            else
            {
                // Without those settings, five fixed INI files are written from the project's
                // setting strings straight into the output directory.
                FileUtil.ConvertStringToFile(pc.DiguardSettingAuth             , videoViewerIniFileDir, "Auth.ini", enc);
                FileUtil.ConvertStringToFile(pc.DiguardSettingCommap           , videoViewerIniFileDir, "COMMAP.ini", Encoding.UTF8);
                FileUtil.ConvertStringToFile(pc.DiguardSettingComponent        , videoViewerIniFileDir, "Component.ini", enc);
                FileUtil.ConvertStringToFile(pc.DiguardSettingDgNetAvxManager  , videoViewerIniFileDir, "DGNetAVxManager.ini", enc);
                FileUtil.ConvertStringToFile(pc.DiguardSettingCamconf          , videoViewerIniFileDir, "CAMCONF.ini", enc);
            }
        }

        /// <summary>
        /// 映像ビューワ用iniファイルを変更する。
        /// 変更情報がnullの場合は何もしない。
        /// </summary>
        /// <param name="changeNecaroku">変更情報</param>
        /// <param name="videoViewerIniFileDir">出力先ディレクトリのパス</param>
        public static void ChangeDGVideoViewerIniFiles(ChangeNecaroku changeNecaroku, string videoViewerIniFileDir)
        {
            if (null == changeNecaroku)
            {
                return;
            }

            // カメラＩＤリスト取得
            var list = GetNecarokuIdList(videoViewerIniFileDir);

            // DGNetAVxManager.iniファイルを変更する。
            ChangeAvxManagerIni(changeNecaroku, list, videoViewerIniFileDir);

            // Component.iniファイルを変更する
            ChangeComponentIni(changeNecaroku, list, videoViewerIniFileDir);


        }

        /// <summary>
        /// Component.iniファイルを参照し、ネカロクのカメラID一覧を取得する。
        /// </summary>
        /// <param name="videoViewerIniFileDir">出力先ディレクトリのパス</param>
        /// <returns>ネカロクカメラIDリスト</returns>
        private static List<string> GetNecarokuIdList(string videoViewerIniFileDir)
        {
            // Section names are read into a 2048-byte buffer, and a positive return is taken to
            // mean names were found.
            byte[] buff = new byte[2048];
            List<String> ret = new List<string>();

            string componentIniPath = System.IO.Path.Combine(videoViewerIniFileDir, "Component.ini");

            //
            // セクション（[]名）一覧を取得する。
            //
            if (Define.GetPrivateProfileSectionNames(buff, (uint)2048, componentIniPath) > 0)
            {
                //
                // NULL文字で分解して、配列化。
                //
                string[] section = Encoding.ASCII.GetString(buff).Trim('\0').Split('\0');
                // The buffer is decoded as ASCII, trailing nulls are trimmed and the rest is split
                // on the null separators, so two sections A and B come back as the items A and B.
                foreach (string necarokuId in section)
                {
                    if (IsNecarokuId(necarokuId))
                    {
                        ret.Add(necarokuId);
                    }
                }
            }

            // An empty list is returned when no section name is read or none has the prefix, and
            // the result is never null.
            return ret;
        }

        /// <summary>
        /// DGNetAVxManager.iniファイルでネカロクのIPアドレスとポートを変更する。
        /// </summary>
        /// <param name="necaIdList">ネカロクIDリスト</param>
        /// <param name="videoViewerIniFileDir">出力先ディレクトリのパス</param>
        private static void ChangeAvxManagerIni(ChangeNecaroku changeNecaroku, List<String> necaIdList, string videoViewerIniFileDir)
        {
            if (necaIdList == null)
            {
                return;
            }

            string path = System.IO.Path.Combine(videoViewerIniFileDir, "DGNetAVxManager.ini");

            foreach (var necaId in necaIdList)
            {
                string necaIp = null;
                string necaPort = null;
                string keyIpname = "DEV_IPADDRESS";
                string keyPortname = "DEV_PORT";

                // Reads this ID's current address under the DEV_IPADDRESS and DEV_PORT keys and
                // matches it against the change list.
                var info = GetChangeNecarokuInfo(changeNecaroku, path, necaId, ref necaIp, ref necaPort, keyIpname, keyPortname);

                // IDs whose current address has no matching entry are left unchanged.
                if( info != null ) 
                {
                    WriteDGVideoViewerIniString(necaId, "DEV_IPADDRESS", necaIp, info.Ip, path);
                    WriteDGVideoViewerIniString(necaId, "DEV_PORT"     , necaPort, info.Port, path);
                    // Subnet and gateway are not read first, so the log shows an empty old value
                    // for them.
                    WriteDGVideoViewerIniString(necaId, "DEV_SUBNETMASK", ""     , info.Subnet, path);
                    WriteDGVideoViewerIniString(necaId, "DEV_GATEWAY", ""        , info.Gateway, path);                   
                }
            }
        }

        /// <summary>
        /// Component.iniファイルでネカロクのIPアドレスとポートを修正する。
        /// </summary>
        /// <param name="necaIdList">ネカロクIDリスト</param>
        /// <param name="videoViewerIniFileDir">出力先ディレクトリのパス</param>
        private static void ChangeComponentIni(ChangeNecaroku changeNecaroku, List<String> necaIdList, string videoViewerIniFileDir)
        {
            if (necaIdList == null)
            {
                return;
            }

            string path = System.IO.Path.Combine(videoViewerIniFileDir, "Component.ini");

            foreach (var necaId in necaIdList)
            {
                string necaIp = null;
                string necaPort = null;
                string keyIpname = "IpAddress";
                string keyPortname = "Port";

                // Component.ini is matched on its own IpAddress and Port values, which can differ
                // from those in DGNetAVxManager.ini for the same ID.
                var info = GetChangeNecarokuInfo(changeNecaroku, path, necaId, ref necaIp, ref necaPort, keyIpname, keyPortname);

                if (info != null)
                {
                    WriteDGVideoViewerIniString(necaId, keyIpname, necaIp, info.Ip, path);
                    WriteDGVideoViewerIniString(necaId, keyPortname, necaPort, info.Port, path);
                }
            }
        }

        private static ChangeNecarokuInfo GetChangeNecarokuInfo(
              ChangeNecaroku changeNecaroku
            , string path
            , string necaId
            , ref string necaIp
            , ref string necaPort
            , string keyIpName
            , string keyPortName)
        {
            // One 256-character buffer serves both reads, and the second read overwrites it only
            // after the IP text has been copied out.
            StringBuilder value = new StringBuilder(256);

            // A missing or empty key makes the read return 0 and leaves the ref value as the
            // caller's null. A missing IP then matches no entry, and a missing port matches only
            // IP-only entries.
            if (Define.GetPrivateProfileString(necaId, keyIpName, "", value, 256u, path) > 0)
            {
                necaIp = value.ToString();
            }
            if (Define.GetPrivateProfileString(necaId, keyPortName, "", value, 256u, path) > 0)
            {
                necaPort = value.ToString();
            }

            ChangeNecarokuInfo info = changeNecaroku.GetNecarokuInfo(necaIp, necaPort);
            return info;
        }

        /// <summary>
        /// 文字列を映像ビューワー用iniのファイルに書き込む
        /// </summary>
        /// <param name="necaId">ネカロクID</param>
        /// <param name="key">キー</param>
        /// <param name="oldValue">変更前</param>
        /// <param name="newValue">変更後</param>
        /// <param name="filePath">対象ファイルのパス</param>
        private static void WriteDGVideoViewerIniString(string necaId,
                                                        string key,
                                                        string oldValue,
                                                        string newValue,
                                                        string filePath)
        {
            // Only the file name, not the full path, goes into the log.
            string iniFileName = System.IO.Path.GetFileName(filePath);

            // oldValue is used only in the log line, and a positive return counts as success while
            // anything else is logged as an error without throwing.
            if (Define.WritePrivateProfileString(necaId, key, newValue, filePath) > 0)
            {
                LogWriter.Log("{0} changed. {1}.{2}:{3}->{4}",
                    new object[] { iniFileName, necaId, key, oldValue, newValue });
            }
            else
            {
                LogWriter.Error("{0} change error. {1}.{2}:{3}->{4}",
                    new object[] { iniFileName, necaId, key, oldValue, newValue });
            }
        }
    }
}
