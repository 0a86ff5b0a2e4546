/*
 * Collects log lines in memory and appends them to an Azure append blob named filePath + "/" +
 * fileName. Log, Warn and Error take the caller's stack frame and add one formatted line to a
 * shared StringBuilder under logMutex. The task started by Initialize wakes every
 * writeTaskInterval ms, empties the buffer under the same mutex and uploads the text as UTF-8.
 * When the blob has reached fileSize MB, it first shifts the numbered copies and renames the base
 * blob to ".0". Initialize must run before logging, because until then filePath is empty and lines
 * are dropped. Terminate stops the task and uploads whatever is left.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Blobs.Specialized;
using Azure.Storage.Files.DataLake;
using Azure.Storage.Files.DataLake.Models;

namespace Talsaro.Utility.Log
{
    /* ロガークラスのインタフェイス */
    public class LogCloudWriter
    {
        /// <summary>
        /// Joins filePath and fileName into blob names, so "logs" and "app.log" give
        /// "logs/app.log".
        /// </summary>
        private static readonly string segmentDelimiter = "/";
        /// <summary>
        /// Milliseconds WriteTask sleeps between uploads, so every line logged within one such
        /// window goes out in a single append.
        /// </summary>
        private static readonly int writeTaskInterval = 250;
        private static string filePath = "";                        // ログ出力ディレクトリ
        private static string fileName = "";                        // ログファイル名
        private static int fileSize = 0;                            // ログファイルの最大サイズ（MB）
        private static int fileSedai = 0;                           // ログファイルの最大世代数
        /// <summary>
        /// Guards stringBuilder between the threads that log and the background write task.
        /// </summary>
        private static System.Threading.Mutex logMutex = new Mutex();
        private static bool isInitialize = false;

        // クラウドストレージ出力用のメンバ
        private static CancellationTokenSource tokenSource = new CancellationTokenSource();
        private static BlobContainerClient containerClient = null;              // Blobのコンテナクライアント
        private static DataLakeFileSystemClient dataLakeFileSystemClient = null;    // ファイルシステムクライアント
        /// <summary>
        /// Filled by DoWriteBuffer and emptied by DoWriteCloud.
        /// </summary>
        private static StringBuilder stringBuilder = new StringBuilder();    // バッファ
        private static Task writeTask = null;

        /// <summary>
        /// Size in MB used by the connection-string Initialize, so rotation starts at 3 * 1048576 =
        /// 3145728 bytes.
        /// </summary>
        private const int FILE_SIZE = 3;    // 既定のファイル最大サイズ
        private const int FILE_SEDAI = 6;    // 既定のファイル世代数

        /* ログ出力のパスを設定 */
        public static void Initialize(string connectString, string containerName, string path, string file)
        {
            // コンテナクライアントの生成
            containerClient = new BlobContainerClient(connectString, containerName);

            // コンテナが無ければ作成し、念のため、存在を確認する。
            containerClient.CreateIfNotExists();
            // If this throws, the Data Lake client and the write task below are never set up and
            // isInitialize stays false.
            if (!containerClient.Exists())
            {
                throw new FieldAccessException("Can not access container.");
            }

            // DataLakeクライアント
            dataLakeFileSystemClient = new DataLakeFileSystemClient(connectString, containerName);

            // 初期化処理
            Initialize(path, file, FILE_SIZE, FILE_SEDAI);
        }

        /* ログ出力のパスを設定 */
        public static void Initialize(string path, string file, int size, int sedai)
        {
            filePath = path;
            fileName = file;
            fileSize = size;
            fileSedai = sedai;

            // The loop runs until Terminate cancels tokenSource.
            writeTask = Task.Run(() => WriteTask(tokenSource.Token));
            isInitialize = true;
        }

        private static void WriteTask(CancellationToken ct)
        {
            while (true)
            {
                // Cancellation is checked both before and after the sleep, so a Terminate during
                // the sleep ends the loop without one more upload here.
                if (ct.IsCancellationRequested)
                {
                    break;
                }

                Thread.Sleep(writeTaskInterval);

                if (ct.IsCancellationRequested)
                {
                    break;
                }

                DoWriteCloud();
            }
        }

        public static void Terminate()
        {
            // Initialize されていなければ止める書き込みタスクも書き出す先も無い
            if (writeTask == null) return;
            // Cancel and then Wait, so the loop has stopped before the final DoWriteCloud below
            // and only one upload touches storage at a time.
            tokenSource.Cancel();
            writeTask.Wait();
            tokenSource.Dispose();

            // 終了時のバッファを書き込み
            DoWriteCloud();
        }

        /* LOGレベルの出力 */
        public static void Log(string format, params object[] arg)
        {
            // Frame 1 is the method that called Log, which gives the file and line of the call
            // site when symbol information is present.
            StackFrame sf = new StackFrame(1, true);
            DoWriteBuffer(filePath, fileName, "LOG", sf, format, arg);
        }

        /* WARNレベルの出力 */
        public static void Warn(string format, params object[] arg)
        {
            StackFrame sf = new StackFrame(1, true);
            DoWriteBuffer(filePath, fileName, "WARN", sf, format, arg);
        }

        /* ERRORレベルの出力 */
        public static void Error(string format, params object[] arg)
        {
            StackFrame sf = new StackFrame(1, true);
            DoWriteBuffer(filePath, fileName, "ERROR", sf, format, arg);
        }


        /* 初期設定が行われているかの確認する */
        public static bool IsInitialize()
        {
            return isInitialize;
        }

        /* ログ出力用のバッファにためる */
        private static void DoWriteBuffer(string path, string file, string type, System.Diagnostics.StackFrame sf, string format, params object[] arg)
        {
            // イニシャライズが行われていない場合には処理終了
            if (path.Equals("") || file.Equals(""))
            {
                return;
            }

            string fileName = " ";
            int lineNum = 0;
            // Without symbol information the line number is 0, and the entry then shows "<<
            // ::(0)>>".
            if (sf.GetFileLineNumber() != 0)
            {
                lineNum = sf.GetFileLineNumber();
                fileName = sf.GetFileName();
                // Keeps the text after the last backslash, so "C:\src\App.cs" becomes "App.cs".
                // With no backslash, LastIndexOf returns -1 and Remove(0, 0) keeps the whole name.
                fileName = fileName.Remove(0, fileName.LastIndexOf("\\") + 1);
            }

            // ログ出力文字列
            try
            {
                // 排他
                logMutex.WaitOne();

                // ログ文字種を作る
                DateTime dt = System.DateTime.Now;
                // The caller's format is inserted as a plain value for {5}, so its own
                // placeholders survive this call and are filled by the second Format below. A
                // millisecond value of 7 prints as "007".
                string message = String.Format("{0:yyyy-MM-dd HH:mm:ss}.{1:000} [{2}] <<{3}::({4})>> {5}",
                    dt, dt.Millisecond, type, fileName, lineNum, format);

                // 引数が無ければ書式として扱わない (要求の ToString() など { } を含む文字列もそのまま出す)
                stringBuilder.AppendLine((arg.Length == 0) ? message : string.Format(message, arg));
            }
            catch (Exception e)
            {
                // 何もしない
                return;
            }
            finally
            {
                logMutex.ReleaseMutex();
            }
        }

        /* バッファ内のログをクラウドストレージに出力する　*/
        private static void DoWriteCloud()
        {
            // 排他
            string message = string.Empty;
            try
            {
                logMutex.WaitOne();

                // The buffer is taken and cleared under the mutex, but the upload runs after the
                // release, so callers that log are not blocked by network I/O.
                message = stringBuilder.ToString();
                stringBuilder.Clear();
            }
            finally
            {
                logMutex.ReleaseMutex();
            }

            // Any storage error in this block is swallowed, so the write loop keeps running.
            try
            {
                if (!string.IsNullOrEmpty(message))
                {
                    var logBlobName = filePath + segmentDelimiter + fileName;

                    // ファイルの最大サイズを超えている場合には、世代管理をしながらファイル名を変更
                    if (ExistBlob(logBlobName) && GetBlobSize(logBlobName) >= 1048576 * fileSize)
                    {
                        // After rotation the base name is free, and AppendToBlob creates it again.
                        RotateLogFile(filePath);
                    }

                    // バッファに溜められた文字列をクラウドストレージに書き込み
                    byte[] bPostData = Encoding.UTF8.GetBytes(message);
                    using (MemoryStream m = new MemoryStream(bPostData))
                    {
                        AppendToBlob(m, logBlobName);
                    }
                }
            }
            catch (Exception e)
            {
                // 何もしない
            }
        }

        /* 世代管理をしながら、ファイルをリネーム（経由しようと）する */
        private static void RotateLogFile(string path)
        {
            // Shifts from the top down. With fileSedai 6 it moves ".4" to ".5", then ".3" to ".4",
            // and so on down to ".0" to ".1", so each target was freed by the step before. With
            // fileSedai 1 or less the loop does not run.
            string keepFile;
            string renameFile;

            // 世代数分を繰り返す
            for (int i = fileSedai - 1; i > 0; i--)
            {
                keepFile = path + segmentDelimiter + fileName + "." + (i - 1);
                renameFile = path + segmentDelimiter + fileName + "." + i;

                if (ExistBlob(keepFile))
                {
                    RenameBlobFile(keepFile, renameFile);
                }
            }

            // ログファイルのリネーム
            keepFile = path + segmentDelimiter + fileName;
            renameFile = path + segmentDelimiter + fileName + ".0";
            RenameBlobFile(keepFile, renameFile);
        }

        /* Blobのサイズ取得 */
        public static long GetBlobSize(string blobName)
        {
            // Stays 0 if reading the properties fails, and DoWriteCloud then skips rotation.
            long length = 0;

            try
            {
                AppendBlobClient appendBlobClient = containerClient.GetAppendBlobClient(blobName);

                // Blobの属性を取得するためのメソッド
                BlobProperties properties = appendBlobClient.GetProperties();
                if (properties != null)
                {
                    length = properties.ContentLength;
                }
            }
            catch (Exception e)
            {
                /* 何もしない */
            }

            return length;
        }

        /* Blobに文字列を追加する */
        public static void AppendToBlob(MemoryStream logEntryStream, string LogBlobName)
        {
            AppendBlobClient appendBlobClient = containerClient.GetAppendBlobClient(LogBlobName);
            // Creates the blob on the first flush and again after each rotation.
            appendBlobClient.CreateIfNotExists();

            // 一度に書込む事ができる最大バイト数
            int maxBlockSize = appendBlobClient.AppendBlobMaxAppendBlockBytes;
            // The stream from DoWriteCloud starts at Position 0, so a payload within the limit
            // goes out as one block.
            if (logEntryStream.Length <= maxBlockSize)
            {
                appendBlobClient.AppendBlock(logEntryStream);
            }
            else
            {
                // 一度に書込める最大バイト数よりも大きいデータは分割して書き込む
                var bytes = new byte[maxBlockSize];
                // The remaining bytes are recomputed from Position, which each Read advances. With
                // a limit M and a length of 2M + r, this appends M, M and then r bytes.
                for (long lngRemain = logEntryStream.Length - logEntryStream.Position;
                    lngRemain > 0; lngRemain = logEntryStream.Length - logEntryStream.Position)
                {
                    if (lngRemain >= maxBlockSize)
                    {
                        bytes = new byte[maxBlockSize];
                        logEntryStream.Read(bytes, 0, maxBlockSize);
                    }
                    else
                    {
                        bytes = new byte[lngRemain];
                        logEntryStream.Read(bytes, 0, Convert.ToInt32(lngRemain));
                    }

                    appendBlobClient.AppendBlock(new MemoryStream(bytes));
                }
            }
        }

        // ファイル名を変える関数
        public static bool RenameBlobFile(string sourceName, string destinationName)
        {
            // True only when Rename returned without an exception.
            bool ret = false;

            try
            {
                // パスの取得
                DataLakeFileClient dataLakeFileClient = dataLakeFileSystemClient.GetFileClient(sourceName);

                // リネーム
                dataLakeFileClient.Rename(destinationName);
                ret = true;
            }
            catch (Exception e)
            {
                /* 何もしない */
            }

            return ret;
        }

        /* pathの存在確認 */
        public static bool ExistBlob(string blobName)
        {
            // Also false when the check itself throws, so a storage failure reads the same as a
            // missing blob.
            bool result = false;

            try
            {
                BlobClient logBlobClient = containerClient.GetBlobClient(blobName);
                if (logBlobClient.Exists())
                {
                    result = true;
                }
            }
            catch (Exception e)
            {
                /* 何もしない */
            }

            return result;
        }
    }
}
