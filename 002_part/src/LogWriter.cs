/*
 * Writes each log line straight to a local file. Log, Warn and Error take the caller's stack frame
 * and call DoWrite. DoWrite holds logMutex while it checks the file size, rotates the file when
 * needed, formats the entry and appends it. Initialize must run first, because empty path or file
 * values make DoWrite return without writing. Rotation copies each numbered file up one number,
 * then copies the base file to ".0" and deletes it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Talsaro.Utility.Log
{
    /* ロガークラスのインタフェイス */
    public class LogWriter
    {
        private static string filePath = "";            // ログ出力ディレクトリ
        private static string fileName = "";            // ログファイル名
        private static int fileSize = 0;                // ログファイルの最大サイズ（MB）
        private static int fileSedai = 0;               // ログファイルの最大世代数
        private static System.Threading.Mutex logMutex = new Mutex();
        private static bool isInitialize = false;

        /// <summary>
        /// Default of 1 MB, so rotation starts at 1048576 bytes.
        /// </summary>
        private const int FILE_SIZE = 1;    // 既定のファイル最大サイズ
        private const int FILE_SEDAI = 6;    // 既定のファイル世代数

        /* LogWriter のプライベートコンストラクタは外部から newはできない */
        private LogWriter()
        {

        }

        /* ログ出力のパスを設定 */
        public static void Initialize(string path, string file)
        {
            Initialize(path, file, FILE_SIZE, FILE_SEDAI);
        }

        /* ログ出力のパスを設定 */
        public static void Initialize(string path, string file, int size, int sedai)
        {
            filePath = path;
            fileName = file;
            fileSize = size;
            fileSedai = sedai;

            // If the directory cannot be created, output falls back to the current directory and
            // fileName stays the same.
            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch
                {
                    filePath = ".";
                }
            }

            isInitialize = true;
        }

        /* 初期設定が行われているかの確認する */
        public static bool IsInitialize()
        {
            return isInitialize;
        }

        /* ログ出力 */
        private static void DoWrite(string path, string file, string type, System.Diagnostics.StackFrame sf, string format, params object[] arg)
        {
            // イニシャライズが行われていない場合には処理終了
            if (path.Equals("") || file.Equals(""))
            {
                return;
            }

            string fileName = " ";
            int lineNum = 0;
            if (sf.GetFileLineNumber() != 0)
            {
                lineNum = sf.GetFileLineNumber();
                fileName = sf.GetFileName();
                // Keeps only the text after the last backslash. When there is no backslash, the
                // whole name stays.
                fileName = fileName.Remove(0, fileName.LastIndexOf("\\") + 1);
            }

            // ログ出力名称
            string logFileName = Path.Combine(path, file);

            // ログ出力文字列
            try
            {
                // 排他
                logMutex.WaitOne();

                // ファイルの最大サイズを超えている場合には、世代管理をしながらファイル名を変更
                FileInfo fi = new FileInfo(logFileName);
                // Checked before writing, so the file can pass the limit by one entry.
                if (fi.Exists && fi.Length >= 1048576 * fileSize)
                {
                    RotateLogFile(path);
                }

                // ログ文字を作る
                DateTime dt = System.DateTime.Now;
                string message = String.Format("{0:yyyy-MM-dd HH:mm:ss}.{1:000} [{2}] <<{3}::({4})>> {5}",
                    dt, dt.Millisecond, type, fileName, lineNum, format);

                //0:デバッグ用特殊文字（通常無いと思うので）
                message = message.Replace("\n", "@");

                // ログ出力
                FileStream fs = new FileStream(logFileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                StreamWriter sw = new StreamWriter(fs);
                // This overload formats the message with arg, which fills the caller's
                // placeholders.
                sw.WriteLine(message, arg);
                sw.Flush();
                sw.Close();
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

        /* LOGレベルの出力 */
        public static void Log(string format, params object[] arg)
        {
            StackFrame sf = new StackFrame(1, true);
            DoWrite(filePath, fileName, "LOG", sf, format, arg);
        }

        /* WARNレベルの出力 */
        public static void Warn(string format, params object[] arg)
        {
            StackFrame sf = new StackFrame(1, true);
            DoWrite(filePath, fileName, "WARN", sf, format, arg);
        }

        /* ERRORレベルの出力 */
        public static void Error(string format, params object[] arg)
        {
            StackFrame sf = new StackFrame(1, true);
            DoWrite(filePath, fileName, "ERROR", sf, format, arg);
        }

        /* 世代管理をしながら、ファイルをリネーム（経由しようと）する */
        private static void RotateLogFile(string path)
        {
            string keepFile;
            string renameFile;

            // 世代数分を繰り返す
            for (int i = fileSedai - 1; i > 0; i--)
            {
                // Copies with overwrite from the top down. With fileSedai 6 the oldest kept copy
                // is ".5", and ".0" through ".4" each move up one number.
                keepFile = Path.Combine(path, fileName + "." + (i - 1));
                renameFile = Path.Combine(path, fileName + "." + i);

                if (File.Exists(keepFile))
                {
                    File.Copy(keepFile, renameFile, true);
                }
            }

            // ログファイルのリネーム
            keepFile = Path.Combine(path, fileName);
            renameFile = Path.Combine(path, fileName + ".0");
            File.Copy(keepFile, renameFile, true);

            // Once the base file is deleted, the next DoWrite starts a new file in Append mode.
            File.Delete(keepFile);
        }
    }
}
