/*
 * Wraps FtpWebRequest so that each FTP operation reports OK or ERROR (or true/false) instead of
 * throwing. Each public operation first calls SetConnectSetting, which builds a fresh request from
 * the stored base path, credentials and options, then sets the FTP method and reads the response.
 * The two listing calls fill shared lists: GetListDirectory stores parsed LIST lines in _dirList
 * and GetListFile stores raw NLST names in _fileList. The name-list methods only filter those
 * lists, so a listing call must run first. If the base path is empty, every operation fails before
 * any network access.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;

namespace Talsaro.App.Common
{
    /// <summary>
    /// FTPサーバーに対する操作に関して、FtpWebRequestクラス/FtpWebResponseクラスの代理を担います。
    /// </summary>
    public class FtpHelper
    {
        /// <summary>
        /// FTPで使用するURLスキーマです。
        /// </summary>
        private const string PREFIX_FTP = "ftp://";
        /// <summary>
        /// LIST実行結果がファイルの場合の行文字列先頭部分です。
        /// </summary>
        private const string PREFIX_LIST_RESULT_FILE = "-";
        /// <summary>
        /// LIST実行結果がディレクトリの場合の行文字列先頭部分です。
        /// </summary>
        private const string PREFIX_LIST_RESULT_DIRECTORY = "d";
        /// <summary>
        /// タイムアウト値が設定されていない場合に指定されるデフォルト値です。(ms)
        /// </summary>
        private const int DEFAULT_TIMEOUT_VALUE = 30000;

        /// <summary>
        /// LIST要求を行った場合の返答結果
        /// </summary>
        public enum FtpStatus
        {
            /// <summary>
            /// 正常終了
            /// </summary>
            OK,
            /// <summary>
            /// エラー
            /// </summary>
            ERROR
        }

        /// <summary>
        /// LIST要求を行った場合の返答結果に含まれるエントリの属性
        /// </summary>
        public enum ItemAttribute
        {
            /// <summary>
            /// 解析失敗 または　他の属性
            /// </summary>
            OTHER,
            /// <summary>
            /// ディレクトリ
            /// </summary>
            DIRECTORY,
            /// <summary>
            /// ファイル
            /// </summary>
            FILE
        }

        /// <summary>
        /// LIST要求を行った場合の返答結果に含まれるエントリの情報
        /// </summary>
        public struct ItemInfo
        {
            /// <summary>
            /// ファイル/ディレクトリの名称
            /// </summary>
            public string Name;
            /// <summary>
            /// ファイル/ディレクトリの属性
            /// </summary>
            public ItemAttribute Attr;
        }

        string _basePath;
        string _userId;
        string _password;
        bool _usePassive = false;
        IWebProxy _proxy = null;
        /// <summary>
        /// Milliseconds, copied into FtpWebRequest.Timeout on every request; the default is 30000
        /// (30 seconds).
        /// </summary>
        int _timeout = DEFAULT_TIMEOUT_VALUE;
        /// <summary>
        /// Copied into each request, and DisconnectFtp does nothing unless this is true.
        /// </summary>
        bool _keepAlive = false;

        /// <summary>
        /// Written only by GetListDirectory, which clears it at the start, and read by GetNameList,
        /// so it holds the result of the latest directory listing.
        /// </summary>
        List<ItemInfo> _dirList = new List<ItemInfo>();
        /// <summary>
        /// Written only by GetListFile, which clears it at the start, and read by
        /// GetNameListforWindows.
        /// </summary>
        List<string> _fileList = new List<string>();
        /// <summary>
        /// Replaced by every SetConnectSetting call, so each operation works on a new request
        /// object rather than reusing the previous one.
        /// </summary>
        FtpWebRequest _ftpReq = default(FtpWebRequest);

        /// <summary>
        /// 基準動作パスを設定します。
        /// </summary>
        public string BasePath { set { _basePath = value; } }
        /// <summary>
        /// ユーザーIDを指定します。
        /// </summary>
        public string UserId { set { _userId = value; } }
        /// <summary>
        /// パスワードを指定します。
        /// </summary>
        public string Password { set { _password = value; } }
        /// <summary>
        /// Passiveモードを使用するかを指定します。
        /// </summary>
        public bool UsePassive { set { _usePassive = value; } }
        /// <summary>
        /// プロキシを設定します。
        /// </summary>
        public IWebProxy Proxy { set { _proxy = value; } }
        /// <summary>
        /// タイムアウト時間を設定します。
        /// </summary>
        public int Timeout { set { _timeout = value; } }
        /// <summary>
        /// ConnectionPoolを使用するかを指定します。
        /// </summary>
        public bool KeepAlive { set { _keepAlive = value; } }

        /// <summary>
        /// ディレクトリリスト
        /// </summary>
        public List<ItemInfo> DirectoryList { get { return _dirList; } }
        /// <summary>
        /// ファイルリスト
        /// </summary>
        public List<string> FileList { get { return _fileList; } }

        /// <summary>
        /// 初期化
        /// </summary>
        public FtpHelper() : this(string.Empty, string.Empty, string.Empty) { }
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="basePath">基準動作パス</param>
        public FtpHelper(string basePath) : this(basePath, string.Empty, string.Empty) { }
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="basePath">基準動作パス</param>
        /// <param name="userid">ユーザーID</param>
        /// <param name="password">パスワード</param>
        public FtpHelper(string basePath, string userid, string password)
        {
            // The parameterless and one-argument constructors pass empty strings here, so BasePath
            // must be set before any operation can succeed.
            _basePath = basePath;
            _userId = userid;
            _password = password;
        }

        /// <summary>
        /// 利用可能状態であるか確認します。
        /// </summary>
        /// <returns>利用可能状態の場合: true 利用不可能状態の場合: false</returns>
        public bool ConnectVerification()
        {
            // Any exception, whether from building the request or from the server, turns into
            // false.
            try
            {
                // No relative path is passed, so the check targets the base directory itself.
                if (!SetConnectSetting())
                {
                    return false;
                }

                // GetResponse throws WebException for FTP error replies, so getting a response
                // back means login and the NLST command were accepted.
                _ftpReq.Method = WebRequestMethods.Ftp.ListDirectory;
                using (var response = (FtpWebResponse)_ftpReq.GetResponse())
                {
                    var test = response.StatusCode;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 使用したKeepAlive状態のコネクションを終了させます。
        /// </summary>
        public void DisconnectFtp()
        {
            // Without pooling, every request already closes its own connection, so there is
            // nothing to end.
            if (!_keepAlive)
            {
                return;
            }

            // This builds a new request for the base path, which is sent over the pooled
            // connection when the request's settings match.
            if (!SetConnectSetting())
            {
                return;
            }

            try
            {
                // With KeepAlive false on this last request, the connection closes after it; PWD
                // is sent because it changes nothing on the server.
                _ftpReq.KeepAlive = false;
                _ftpReq.Method = WebRequestMethods.Ftp.PrintWorkingDirectory;
                using (_ftpReq.GetResponse()) { }
            }
            catch {}
        }

        /// <summary>
        /// 基準動作パス配下のディレクトリリストを展開します。
        /// </summary>
        /// <returns>実行結果</returns>
        public FtpStatus GetListDirectory() { return GetListDirectory(null); }
        /// <summary>
        /// 基準動作パスからの相対パス配下のディレクトリリストを展開します。
        /// </summary>
        /// <param name="relativePath">相対パス</param>
        /// <returns>実行結果</returns>
        public FtpStatus GetListDirectory(string relativePath)
        {
            // The list is cleared before the base path is checked, so an ERROR result leaves it
            // empty or holding only the lines read before the failure.
            _dirList.Clear();

            if (!SetConnectSetting(relativePath))
            {
                return FtpStatus.ERROR;
            }

            // LIST returns one detailed line per entry, and its first character is what
            // ConvertLineStringToItemInfo uses to tell files from directories.
            _ftpReq.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
            try
            {
                using (FtpWebResponse response = (FtpWebResponse)_ftpReq.GetResponse())
                {
                    // Only the replies 150, 125 and 200 count as success; any other status returns
                    // ERROR with _dirList left empty.
                    if (response.StatusCode != FtpStatusCode.OpeningData
                        && response.StatusCode != FtpStatusCode.DataAlreadyOpen
                            && response.StatusCode != FtpStatusCode.CommandOK)
                    {
                        return FtpStatus.ERROR;
                    }

                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Every line is kept, including ones that cannot be classified, which
                            // are stored as OTHER.
                            _dirList.Add(ConvertLineStringToItemInfo(line));
                        }
                    }
                }
            }
            catch
            {
                return FtpStatus.ERROR;
            }

            return FtpStatus.OK;
        }

        /// <summary>
        /// 基準動作パス配下のファイルリストを展開します。
        /// </summary>
        /// <returns>実行結果</returns>
        public FtpStatus GetListFile() { return GetListFile(null); }
        /// <summary>
        /// 基準動作パスからの相対パス配下のファイルリストを展開します。
        /// </summary>
        /// <param name="relativePath">相対パス</param>
        /// <returns>実行結果</returns>
        public FtpStatus GetListFile(string relativePath)
        {
            // Cleared first, as in GetListDirectory, so a failed call leaves an empty or partial
            // list.
            _fileList.Clear();

            if (!SetConnectSetting(relativePath))
            {
                return FtpStatus.ERROR;
            }

            // NLST returns bare names, one per line, with no file or directory marker, so the
            // lines are stored as they arrive.
            _ftpReq.Method = WebRequestMethods.Ftp.ListDirectory;
            try
            {
                using (FtpWebResponse response = (FtpWebResponse)_ftpReq.GetResponse())
                {
                    if (response.StatusCode != FtpStatusCode.OpeningData
                        && response.StatusCode != FtpStatusCode.DataAlreadyOpen
                            && response.StatusCode != FtpStatusCode.CommandOK)
                    {
                        return FtpStatus.ERROR;
                    }

                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            _fileList.Add(line);
                        }
                    }
                }
            }
            catch
            {
                return FtpStatus.ERROR;
            }

            return FtpStatus.OK;
        }

        /// <summary>
        /// ファイルの最終更新日を取得します。
        /// </summary>
        /// <param name="lastModified">ファイルの最終更新日</param>
        /// <param name="filePath">取得対象ファイルが格納されているディレクトリのパス</param>
        /// <param name="fileName">取得対象ファイルの名称</param>
        /// <returns>実行結果</returns>
        public FtpStatus GetLastModified(out DateTime? lastModified, string filePath, string fileName)
        {
            // Set first so that every ERROR path leaves the caller with null.
            lastModified = default(DateTime?);

            // The file name is joined to filePath, and the result is resolved against the base
            // path.
            if (!SetConnectSetting(filePath, fileName))
            {
                return FtpStatus.ERROR;
            }

            // MDTM asks the server for the file's modification time, which FtpWebResponse exposes
            // as LastModified.
            _ftpReq.Method = WebRequestMethods.Ftp.GetDateTimestamp;
            try
            {
                using (FtpWebResponse response = (FtpWebResponse)_ftpReq.GetResponse())
                {
                    lastModified = response.LastModified;
                    return FtpStatus.OK;
                }
            }
            catch
            {
                return FtpStatus.ERROR;
            }
        }

        /// <summary>
        /// FTPサーバーからファイルをダウンロードします。
        /// </summary>
        /// <param name="srcFilePath">取得対象ファイルが格納されているディレクトリのパス</param>
        /// <param name="srcFileName">取得対象ファイルの名称</param>
        /// <param name="dlFilePath">ダウンロードしたファイルを格納するディレクトリのパス</param>
        /// <param name="dlFileName">ダウンロードしたファイルの名称</param>
        /// <returns>実行結果</returns>
        public FtpStatus DownloadFile(string srcFilePath, string srcFileName, string dlFilePath, string dlFileName)
        {
            // The request URI points at the remote file, built from srcFilePath and srcFileName
            // under the base path.
            if (!SetConnectSetting(srcFilePath, srcFileName))
            {
                return FtpStatus.ERROR;
            }

            _ftpReq.Method = WebRequestMethods.Ftp.DownloadFile;

            try
            {
                using (FtpWebResponse response = (FtpWebResponse)_ftpReq.GetResponse())
                {
                    if (response.StatusCode != FtpStatusCode.OpeningData
                        && response.StatusCode != FtpStatusCode.DataAlreadyOpen
                            && response.StatusCode != FtpStatusCode.CommandOK)
                    {
                        return FtpStatus.ERROR;
                    }

                    using (Stream sourceStream = response.GetResponseStream())
                    {
                        // FileMode.Create overwrites an existing local file with the same name or
                        // creates a new one.
                        string fileName = Path.Combine(dlFilePath, dlFileName);
                        using (FileStream strFile = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                        {
                            // Copies in 1024-byte chunks until Read returns 0, which marks the end
                            // of the data stream; a 2500-byte file takes reads of 1024, 1024, 452
                            // and then 0.
                            byte[] buffer = new byte[1024];
                            while (true)
                            {
                                int readCount = sourceStream.Read(buffer, 0, buffer.Length);
                                if (readCount == 0)
                                {
                                    break;
                                }
                                strFile.Write(buffer, 0, readCount);
                            }
                        }
                    }
                }
            }
            catch
            {
                // The catch also covers local failures, such as a missing target directory; a file
                // that was partly written before the error stays on disk.
                return FtpStatus.ERROR;
            }

            return FtpStatus.OK;
        }

        /// <summary>
        /// FTPサーバーにファイルをアップロードします。
        /// </summary>
        /// <param name="srcFilePath">アップロード対象ファイルが格納されているディレクトリのパス</param>
        /// <param name="srcFileName">アップロード対象ファイルの名称</param>
        /// <param name="upFilePath">アップロード先パス</param>
        /// <param name="upFileName">アップロード先ファイル名称</param>
        /// <returns>実行結果</returns>
        public FtpStatus UploadFile(string srcFilePath, string srcFileName, string upFilePath, string upFileName)
        {
            // Here the URI is the remote destination, and the local source path is used only when
            // the file is opened.
            if (!SetConnectSetting(upFilePath, upFileName))
            {
                return FtpStatus.ERROR;
            }

            _ftpReq.Method = WebRequestMethods.Ftp.UploadFile;

            try
            {
                // The file data must be written and the request stream closed before GetResponse,
                // because the server's final reply comes only after the upload ends.
                using (Stream destStream = _ftpReq.GetRequestStream())
                {
                    string fileName = Path.Combine(srcFilePath, srcFileName);
                    using (FileStream strFile = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        byte[] buffer = new byte[1024];
                        while (true)
                        {
                            int readCount = strFile.Read(buffer, 0, buffer.Length);
                            if (readCount == 0)
                            {
                                break;
                            }
                            destStream.Write(buffer, 0, readCount);
                        }
                    }
                }

                // 226 (closing data connection) is the only reply accepted as a completed upload.
                using (FtpWebResponse response = (FtpWebResponse)_ftpReq.GetResponse())
                {
                    if (response.StatusCode != FtpStatusCode.ClosingData)
                    {
                        return FtpStatus.ERROR;
                    }
                }
            }
            catch
            {
                return FtpStatus.ERROR;
            }

            return FtpStatus.OK;
        }

        /// <summary>
        /// ディレクトリリスト内のすべてディレクトリ名称を一覧化します。
        /// </summary>
        /// <returns>一覧</returns>
        public List<string> GetDirNameList() { return GetDirNameList(null); }
        /// <summary>
        /// 除外リストに読み込んだ一覧内の文字列と比較し、除外後の結果を返します。
        /// </summary>
        /// <param name="exclusionList">除外リスト</param>
        /// <returns>一覧</returns>
        public List<string> GetDirNameList(List<string> exclusionList) { return GetNameList(ItemAttribute.DIRECTORY, exclusionList); }

        /// <summary>
        /// ディレクトリリスト内のすべてファイル名称を一覧化します。
        /// </summary>
        /// <returns>一覧</returns>
        public List<string> GetFileNameList() { return GetFileNameList(null); }
        /// <summary>
        /// 除外リストに読み込んだ一覧内の文字列と比較し、除外後の結果を返します。
        /// </summary>
        /// <param name="exclusionList">除外リスト</param>
        /// <returns>一覧</returns>
        public List<string> GetFileNameList(List<string> exclusionList) { return GetNameList(ItemAttribute.FILE, exclusionList); }

        // 一覧取得
        private List<string> GetNameList(ItemAttribute attr) { return GetNameList(attr, null); }

        /// <summary>
        /// Windowsのディレクトリリストを展開します
        /// </summary>
        /// <returns>一覧</returns>
        public List<string> GetNameListforWindows() { return GetNameListforWindows(null); }
        /// <summary>
        /// Filters _fileList by exact, case-sensitive string equality; with a null exclusion list,
        /// every name from the last GetListFile is returned.
        /// </summary>
        private List<string> GetNameListforWindows(List<string> exclusionList)
        {
            List<string> list = new List<string>();

            foreach (string fileName in _fileList)
            {
                if (exclusionList != null)
                {
                    if (exclusionList.Exists(str => str == fileName))
                    {
                        continue;
                    }
                }

                list.Add(fileName);
            }

            return list;
        }

        /// <summary>
        /// Keeps only the _dirList entries whose Attr equals attr and whose Name is not exactly
        /// matched in exclusionList; the public callers ask only for DIRECTORY or FILE.
        /// </summary>
        private List<string> GetNameList(ItemAttribute attr, List<string> exclusionList)
        {
            List<string> list = new List<string>();

            foreach (ItemInfo item in _dirList)
            {
                if (item.Attr == attr)
                {
                    if (exclusionList != null)
                    {
                        if (exclusionList.Exists(str => str == item.Name))
                        {
                            continue;
                        }
                    }

                    list.Add(item.Name);
                }
            }

            return list;
        }

        //* LIST要求を行った際に返却される1行単位の文字列を解析します
        private ItemInfo ConvertLineStringToItemInfo(string line)
        {
            // The default value has a null Name and Attr OTHER, and each branch below overwrites
            // both.
            ItemInfo info = default(ItemInfo);

            // This expects Unix-style listings, where the first character of the permission string
            // is '-' for a file and 'd' for a directory. Other lines, such as symlinks starting
            // with 'l' or listings that start with a date, become OTHER with the whole line as
            // Name.
            if (line.StartsWith(PREFIX_LIST_RESULT_FILE))
            {
                info.Name = GetItemName(line);
                info.Attr = FtpHelper.ItemAttribute.FILE;
            }
            else if (line.StartsWith(PREFIX_LIST_RESULT_DIRECTORY))
            {
                info.Name = GetItemName(line);
                info.Attr = FtpHelper.ItemAttribute.DIRECTORY;
            }
            else
            {
                info.Name = line;
                info.Attr = FtpHelper.ItemAttribute.OTHER;
            }

            return info;
        }

        // LIST結果の1行から名称部分(9番目以降のフィールド)を取り出します
        private static string GetItemName(string line)
        {
            // Skips eight whitespace-separated fields (permissions, links, owner, group, size and
            // three date/time fields) and keeps the rest, so names with spaces stay whole. For
            // example, "-rw-r--r-- 1 u g 10 A B C my file.txt" yields "my file.txt". With fewer
            // fields the fallback takes the text after the last space, so "d x y" gives "y".
            Match m = Regex.Match(line, @"^(?:\S+\s+){8}(.+)$");
            return m.Success ? m.Groups[1].Value : line.Substring(line.LastIndexOf(" ") + 1);
        }

        // 接続設定
        private bool SetConnectSetting() { return SetConnectSetting(null, null); }
        private bool SetConnectSetting(string relativePath) { return SetConnectSetting(relativePath, null); }
        private bool SetConnectSetting(string relativePath, string fileName)
        {
            // No base path means no URI can be built, so all callers report failure.
            if (string.IsNullOrEmpty(_basePath))
            {
                return false;
            }

            // パスは 基準動作パス + 相対パス + ファイル名称 の総和とする
            string path = null;
            // The relative path, then the file name, are joined with Path.Combine, which uses the
            // platform's directory separator.
            if (!string.IsNullOrEmpty(relativePath))
            {
                path = relativePath;
            }
            if (!string.IsNullOrEmpty(fileName))
            {
                path = Path.Combine(path ?? string.Empty, fileName);
            }

            Uri baseUri;

            // 内部でうまく相対パスを解釈してくれなかったので、強制的にベースURLに連結しています
            if (!Uri.TryCreate(Path.Combine(PREFIX_FTP, _basePath.EndsWith("/") ? _basePath : _basePath + "/"), UriKind.Absolute, out baseUri))
            {
                // An invalid host or path returns false here instead of throwing.
                return false;
            }
            Uri fullPath = new Uri(baseUri, path);


            // Webアクセスの要求先にFTPを使用するので 型変換を行いプロパティの初期化を行う
            _ftpReq = (FtpWebRequest)WebRequest.Create(fullPath);
            // Credentials are rebuilt from the stored user ID and password for every request, so
            // changes through the setters apply to the next operation.
            _ftpReq.Credentials = new NetworkCredential(_userId, _password);

            _ftpReq.KeepAlive = _keepAlive;
            // Binary mode transfers files byte for byte, with no line-ending conversion.
            _ftpReq.UseBinary = true;
            _ftpReq.UsePassive = _usePassive;
            _ftpReq.Proxy = _proxy;
            // Limits how long the synchronous GetResponse and GetRequestStream calls wait; a
            // timeout throws, which the callers turn into ERROR or false.
            _ftpReq.Timeout = _timeout;

            return true;
        }
    }
}
