/*
 * Wraps file, directory, path and text-encoding operations for the rest of the utility, and sets
 * NTFS compression on folders. Most public methods return an int status from CommonDef: it starts
 * as the success code and is replaced by a specific error code when an exception is caught. Errors
 * are written to the LogWriter only when one is given. Streams opened by CreateStreamReader and
 * CreateStreamReaderWriter are handed to the caller through ref parameters, then passed back into
 * ReadLine, SeekRead and SeekWrite; the caller must close them. SetCompressFolder calls
 * SetCompressFile, which uses the kernel32 imports declared at the top.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using System.Text;
using Microsoft.Win32;
using Talsaro.App.Common;

namespace Talsaro.App.DataManagerUtility
{
    /// <summary>
    /// Stateless helper class; every member is static, so callers share no instance state.
    /// </summary>
    public class FileController
    {
        /// <summary>
        /// Win32 CreateFile, imported only to get a raw handle for DeviceIoControl; the public
        /// CreateFile further down has a different parameter list, so the two overloads do not
        /// clash.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr CreateFile(
            string lpFileName,                          // file name
            uint dwDesiredAccess,                       // access mode
            uint dwShareMode,                           // share mode
            IntPtr lpSecurityAttributes,                // SD
            uint dwCreationDisposition,                 // how to create
            uint dwFlagsAndAttributes,                  // file attributes
            IntPtr hTemplateFile                        // handle to template file
        );

        /// <summary>
        /// The input buffer is passed by ref as a single short because FSCTL_SET_COMPRESSION takes
        /// one USHORT compression format as its input.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(
            IntPtr hFile,
            int dwIoControlCode,
            ref short lpInBuffer,
            int nInBufferSize,
            IntPtr lpOutBuffer,
            int nOutBufferSize,
            ref int lpBytesReturned,
            IntPtr lpOverlapped
        );

        /// <summary>
        /// Releases the handle from CreateFile; SetCompressFile calls it only on a valid handle.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern int CloseHandle(
            IntPtr hObject
        );


        /// <summary>
        /// Win32 control code for setting NTFS compression on a file or directory handle.
        /// </summary>
        const int FSCTL_SET_COMPRESSION = 0x9C040;

        /// <summary>
        /// Asks the file system to use its default compression format.
        /// </summary>
        const short COMPRESSION_FORMAT_DEFAULT = 1;
        const uint OPEN_EXISTING = 3;
        const uint GENERIC_READ = 0x80000000;
        const uint GENERIC_WRITE = 0x40000000;
        const uint FILE_ATTRIBUTE_NORMAL = 128;
        /// <summary>
        /// Needed so CreateFile can open a directory handle as well as a file handle; without it,
        /// compressing folders would fail.
        /// </summary>
        const uint FILE_FLAG_BACKUP_SEMANTICS = 0x02000000;

        /*
            Direcotry操作
        */
        public static int CreateDirectory(string path, LogWriter logWrite)
        {
            // Succeeds when the directory already exists, so callers such as CopyFile can call it
            // without checking first.
            int ret = Common.CommonDef.COMPLETED_CD;
            try
            {
                // Directory.CreateDirectory also creates any missing parent folders.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception e)
            {
                // Any failure, such as an invalid path or denied access, is turned into this code
                // instead of being thrown.
                ret = Common.CommonDef.DIRECTORY_CREATE_ERR_CD; // Directory生成エラー
                if (logWrite != null)
                {
                    logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} create directory error " +
                        $"path={path}({e.Message}) ret={ret}");
                }
            }
            return ret;

        }

        /// <summary>
        /// Renames or moves a whole directory tree. A failure reports FILE_MOVE_ERR_CD, the same
        /// code that MoveFile uses.
        /// </summary>
        public static int MoveDirectory(string pathFrom, string pathTo, LogWriter logWrite)
        {
            int ret = Common.CommonDef.COMPLETED_CD;

            try
            {
                // This throws if pathTo already exists; no target is removed beforehand, unlike
                // MoveFile.
                Directory.Move(pathFrom, pathTo);
            }
            catch (Exception e)
            {
                ret = Common.CommonDef.FILE_MOVE_ERR_CD;
                if (logWrite != null)
                {
                    logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} move directory error " +
                        $"PathFrom={pathFrom} PathTo={pathTo}({e.Message}) ret={ret}");
                }
            }

            return ret;
        }

        /*
            File操作
        */
        public static int CreateFile(string path, ref byte[] fileImage, LogWriter logWrite)
        {
            // Writes the whole buffer to path, replacing any existing file. The open and the write
            // are tried separately so that they report different error codes.
            FileStream writer = null;
            int ret = Common.CommonDef.COMPLETED_CD;

            try
            {
                // FileMode.Create truncates an existing file to zero length before writing.
                writer = new FileStream(path, FileMode.Create);
            }
            catch (Exception e)
            {
                ret = Common.CommonDef.FILE_OPEN_ERR_CD;
                if (logWrite != null)
                {
                    logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} file open error " +
                        $"path={path}({e.Message}) ret={ret}");
                }
            }

            // The write step and Close run only when the open succeeded; otherwise writer is still
            // null.
            if (ret == Common.CommonDef.COMPLETED_CD)
            {
                try
                {
                    // A null fileImage produces an empty file and still returns success.
                    if (fileImage != null)
                    {
                        writer.Write(fileImage, 0, fileImage.Length);
                    }
                }
                catch (Exception e)
                {
                    ret = Common.CommonDef.FILE_WRITE_ERR_CD;
                    if (logWrite != null)
                    {
                        logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} file write error " +
                            $"path={path}({e.Message}) ret={ret}");
                    }
                }
                // Runs after a failed write as well, so the stream opened above is closed on that
                // path.
                writer.Close();
            }

            return ret;

        }

        /// <summary>
        /// Opens a text reader for use with ReadLine. On success, reader is assigned and the caller
        /// owns it and must close it; on failure, the caller's reader is left unchanged.
        /// </summary>
        public static int CreateStreamReader(string path, ref StreamReader reader, LogWriter logWrite)
        {
            int ret = Common.CommonDef.COMPLETED_CD;

            try
            {
                // A missing file is reported as FILE_NOT_FOUND_CD rather than FILE_OPEN_ERR_CD, so
                // callers can tell the two apart.
                if (!File.Exists(path))
                {
                    ret = Common.CommonDef.FILE_NOT_FOUND_CD;
                    if (logWrite != null)
                    {
                        logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} file not found " +
                            $"path={path} ret={ret}");
                    }
                }
                else
                {
                    // Text is decoded as Shift-JIS, the same encoding the conversion helpers below
                    // use.
                    reader = new StreamReader(path, Encoding.GetEncoding("Shift-JIS"));
                }
            }
            catch (Exception e)
            {
                ret = Common.CommonDef.FILE_OPEN_ERR_CD;
                if (logWrite != null)
                {
                    logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} file open error " +
                        $"path={path}({e.Message}) ret={ret}");
                }
            }

            return ret;
        }

        /// <summary>
        /// Opens an existing file for random access by SeekRead and SeekWrite. The caller owns the
        /// returned stream and must close it.
        /// </summary>
        public static int CreateStreamReaderWriter(string path, ref FileStream readerWriter, LogWriter logWrite)
        {
            int ret = Common.CommonDef.COMPLETED_CD;

            try
            {
                if (!File.Exists(path))
                {
                    ret = Common.CommonDef.FILE_NOT_FOUND_CD;
                    if (logWrite != null)
                    {
                        logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} file not found " +
                            $"path={path} ret={ret}");
                    }
                }
                else
                {
                    // FileShare.ReadWrite lets other handles read and write the file while this
                    // stream is open.
                    readerWriter = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                }
            }
            catch (Exception e)
            {
                ret = Common.CommonDef.FILE_OPEN_ERR_CD;
                if (logWrite != null)
                {
                    logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} file open error " +
                        $"path={path}({e.Message}) ret={ret}");
                }
            }

            return ret;
        }

        /// <summary>
        /// Loads a whole file into memory. Opening and reading report separate codes
        /// (FILE_NOT_FOUND_CD, FILE_OPEN_ERR_CD, FILE_READ_ERR_CD).
        /// </summary>
        public static int ReadFileImage(string path, ref byte[] fileImage, LogWriter logWrite)
        {
            FileStream reader = null;
            int ret = Common.CommonDef.COMPLETED_CD;

            if (ret == Common.CommonDef.COMPLETED_CD)
            {
                try
                {
                    if (!File.Exists(path))
                    {
                        ret = Common.CommonDef.FILE_NOT_FOUND_CD;
                        if (logWrite != null)
                        {
                            logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} file not found " +
                                $"path={path} ret={ret}");
                        }
                    }
                    else
                    {
                        // Opened read-only with shared read/write, so a file that another process
                        // still has open for writing can still be loaded.
                        reader = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    }
                }
                catch (Exception e)
                {
                    ret = Common.CommonDef.FILE_OPEN_ERR_CD;
                    if (logWrite != null)
                    {
                        logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} file open error " +
                            $"path={path}({e.Message}) ret={ret}");
                    }
                }
            }

            if (ret == Common.CommonDef.COMPLETED_CD)
            {
                try
                {
                    // ファイルサイズを持って READバッファを作る
                    if (reader.Length != 0)
                    {
                        // The buffer is sized to the whole file; the cast in Read below assumes
                        // the length fits in an int.
                        fileImage = new byte[reader.Length];
                    }
                    else
                    {
                        // An empty file returns success with fileImage set to null, not to a
                        // zero-length array, so callers must check for null.
                        fileImage = null;
                    }

                    // 読む
                    if (fileImage != null)
                    {
                        // Only the close after a successful read is shown; if Read throws, the
                        // catch block below does not close the stream.
                        reader.Read(fileImage, 0, (int)reader.Length);
                    }

                    // File CLOSE
                    reader.Close();

                }
                catch (Exception e)
                {
                    ret = Common.CommonDef.FILE_READ_ERR_CD;
                    if (logWrite != null)
                    {
                        logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} file read error " +
                            $"path={path}({e.Message}) ret={ret}");
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads one line from a reader opened by CreateStreamReader. At the end of the stream,
        /// lineStr becomes null and the method still returns success. path is used only in the log
        /// message.
        /// </summary>
        public static int ReadLine(string path, ref StreamReader reader, ref string lineStr, LogWriter logWrite)
        {
            int ret = Common.CommonDef.COMPLETED_CD;

            try
            {
                // 一行読む
                lineStr = reader.ReadLine();
            }
            catch (Exception e)
            {
                ret = Common.CommonDef.FILE_READ_ERR_CD;
                if (logWrite != null)
                {
                    logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} file read error " +
                        $"path={path}({e.Message}) ret={ret}");
                }
            }


            return ret;
        }

        /// <summary>
        /// Fills image starting at byte offset pos from the beginning of the file, so the caller
        /// chooses how many bytes to read by the array size. Example: pos=512 with a 64-byte array
        /// reads bytes 512 to 575.
        /// </summary>
        public static int SeekRead(string path, ref FileStream readerWriter, long pos, ref byte[] image, LogWriter logWrite)
        {
            int ret = Common.CommonDef.COMPLETED_CD;

            try
            {
                // Seeking from SeekOrigin.Begin makes pos absolute, whatever earlier reads or
                // writes left as the stream position.
                readerWriter.Seek(pos, SeekOrigin.Begin);
                readerWriter.Read(image, 0, image.Length);
            }
            catch (Exception e)
            {
                ret = Common.CommonDef.FILE_READ_ERR_CD;
                if (logWrite != null)
                {
                    logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} file read error " +
                        $"path={path}({e.Message}) ret={ret}");
                }
            }

            return ret;
        }

        /// <summary>
        /// Writes all of image at absolute offset pos, overwriting bytes already there; writing
        /// past the current end makes the file longer.
        /// </summary>
        public static int SeekWrite(string path, ref FileStream readerWriter, long pos, ref byte[] image, LogWriter logWrite)
        {
            int ret = Common.CommonDef.COMPLETED_CD;

            try
            {
                readerWriter.Seek(pos, SeekOrigin.Begin);
                readerWriter.Write(image, 0, image.Length);
            }
            catch (Exception e)
            {
                ret = Common.CommonDef.FILE_WRITE_ERR_CD;
                if (logWrite != null)
                {
                    logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} file write error " +
                        $"path={path}({e.Message}) ret={ret}");
                }
            }

            return ret;
        }

        /// <summary>
        /// Deleting a file that does not exist counts as success. MoveFile and CopyFile rely on
        /// this to clear a target that may or may not be there.
        /// </summary>
        public static int DeleteFile(string path, LogWriter logWrite)
        {
            int ret = Common.CommonDef.COMPLETED_CD;

            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception e)
            {
                ret = Common.CommonDef.FILE_DELETE_ERR_CD;
                if (logWrite != null)
                {
                    logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} file delete error " +
                        $"path={path}({e.Message}) ret={ret}");
                }
            }

            return ret;
        }

        /// <summary>
        /// Removes the directory and everything under it. A directory that is already absent counts
        /// as success.
        /// </summary>
        public static int DeleteDirectory(string path, LogWriter logWrite)
        {
            int ret = Common.CommonDef.COMPLETED_CD;

            try
            {
                if (Directory.Exists(path))
                {
                    // The true argument makes the delete recursive; without it, any non-empty
                    // directory would throw.
                    Directory.Delete(path, true);
                }
            }
            catch (Exception e)
            {
                ret = Common.CommonDef.DIRECTORY_DELETE_ERR_CD;
                if (logWrite != null)
                {
                    logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} directory delete error " +
                        $"path={path}({e.Message}) ret={ret}");
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the folder that holds the entry executable, e.g. C:\X\bin for C:\X\bin\app.exe.
        /// </summary>
        public static string GetAppDirectory()
        {
            string curPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            return curPath;
        }

        /// <summary>
        /// Returns one level above the executable's folder; for C:\X\bin\app.exe, the app folder is
        /// C:\X\bin and this returns C:\X.
        /// </summary>
        public static string GetInstallDirectory()
        {
            string curPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            string path = Path.GetDirectoryName(curPath);

            return path;
        }

        /// <summary>
        /// Reports whether the language value read through RegistryAccessor is exactly "en". Any
        /// exception during the lookup yields false.
        /// </summary>
        public static bool IsEnglish()
        {
            try
            {
                RegistryAccessor regAccessor = RegistryAccessor.GetInstance();
                RegInfoGOT infoGOT = new RegInfoGOT(RegInfoGOT.RegNameGOT.LANGS);
                string doLang = regAccessor.GetStringValue(infoGOT);
                // The comparison is case-sensitive, so "EN" or "en-US" count as not English.
                if (doLang == "en") return true;
                else return false;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Encodes src as Shift_JIS bytes and then as Base64. Base64StringToByte followed by
        /// ShiftJisByteToString reverses it, e.g. "AB" gives bytes 41 42, which gives "QUI=".
        /// </summary>
        public static int StringToBase64String(string src, ref string dest, LogWriter logWrite)
        {
            byte[] srcTmp = null;

            int ret = Common.CommonDef.COMPLETED_CD;

            try
            {
                srcTmp = System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(src);
                dest = Convert.ToBase64String(srcTmp);
            }
            catch (Exception e)
            {
                ret = Common.CommonDef.STR_CONV_FAILED_CD;
                if (logWrite != null)
                {
                    logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} convert error({e.Message}) ret={ret}");
                }
            }

            return ret;
        }

        /// <summary>
        /// A null src, or any other encoder exception, is reported as STR_CONV_FAILED_CD; dest is
        /// left unchanged.
        /// </summary>
        public static int StringToShiftJisByte(string src, ref byte[] dest, LogWriter logWrite)
        {
            int ret = Common.CommonDef.COMPLETED_CD;

            try
            {
                dest = System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(src);
            }
            catch (Exception e)
            {
                ret = Common.CommonDef.STR_CONV_FAILED_CD;
                if (logWrite != null)
                {
                    logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} convert error({e.Message}) ret={ret}");
                }
            }

            return ret;
        }

        /// <summary>
        /// A string that is not valid Base64 makes Convert throw, which is reported as
        /// STR_CONV_FAILED_CD.
        /// </summary>
        public static int Base64StringToByte(string src, ref byte[] dest, LogWriter logWrite)
        {
            int ret = Common.CommonDef.COMPLETED_CD;
            try
            {
                dest = Convert.FromBase64String(src);
            }
            catch (Exception e)
            {
                ret = Common.CommonDef.STR_CONV_FAILED_CD;
                if (logWrite != null)
                {
                    logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} convert error({e.Message}) ret={ret}");
                }
            }

            return ret;
        }

        /// <summary>
        /// Decodes only the first length bytes of src, so a partly filled buffer, such as one read
        /// by SeekRead, can be converted.
        /// </summary>
        public static int ShiftJisByteToString(ref byte[] src, int length, ref string dest, LogWriter logWrite)
        {
            int ret = Common.CommonDef.COMPLETED_CD;

            try
            {
                // A length larger than src.Length makes GetString throw; that is reported as a
                // conversion failure.
                dest = System.Text.Encoding.GetEncoding("Shift_JIS").GetString(src, 0, length);

            }
            catch (Exception e)
            {
                ret = Common.CommonDef.STR_CONV_FAILED_CD;
                if (logWrite != null)
                {
                    logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} convert error({e.Message}) ret={ret}");
                }
            }

            return ret;
        }

        /// <summary>
        /// src is passed by ref but never reassigned; only dest is written.
        /// </summary>
        public static int ByteToBase64String(ref byte[] src, ref string dest, LogWriter logWrite)
        {
            int ret = Common.CommonDef.COMPLETED_CD;
            try
            {
                dest = Convert.ToBase64String(src);
            }
            catch (Exception e)
            {
                ret = Common.CommonDef.STR_CONV_FAILED_CD;
                if (logWrite != null)
                {
                    logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} convert error({e.Message}) ret={ret}");
                }
            }

            return ret;
        }

        /// <summary>
        /// Replaces the destination: the file already at pathTo is deleted first, because File.Move
        /// throws when the target exists. If that delete fails, its FILE_DELETE_ERR_CD is returned
        /// and no move is tried.
        /// </summary>
        public static int MoveFile(string pathFrom, string pathTo, LogWriter logWrite)
        {

            int ret = DeleteFile(pathTo, logWrite);
            if (ret == Common.CommonDef.COMPLETED_CD)
            {
                try
                {
                    File.Move(pathFrom, pathTo);
                }
                catch (Exception e)
                {
                    ret = Common.CommonDef.FILE_MOVE_ERR_CD;
                    if (logWrite != null)
                    {
                        logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} file move error " +
                            $"PathFrom={pathFrom} PathTo={pathTo}({e.Message}) ret={ret}");
                    }
                }
            }
            
            return ret;
        }

        /// <summary>
        /// Copies fileName from one folder to another, creating the target folder and replacing an
        /// existing copy. Each step stops at the first failure and returns that step's code.
        /// </summary>
        public static int CopyFile(string folderFrom, string folderTo, string fileName, ref LogWriter logWrite)
        {
            int ret = Common.CommonDef.COMPLETED_CD;
            // Paths are joined with '/', which Windows file APIs accept alongside '\'.
            string PathFrom = String.Format("{0}/{1}", folderFrom, fileName);
            string PathTo = String.Format("{0}/{1}", folderTo, fileName);

            ret = CreateDirectory(folderTo, logWrite);
            if(ret != Common.CommonDef.COMPLETED_CD)
            {
                return ret;
            }

            // File.Copy without the overwrite flag throws when the target exists, so the target is
            // removed first.
            ret = DeleteFile(PathTo, logWrite); // すでにファイルがあったら消す
            if (ret != Common.CommonDef.COMPLETED_CD)
            {
                return ret;
            }

            try
            {
                System.IO.File.Copy(PathFrom, PathTo);
                System.IO.FileAttributes attr = System.IO.File.GetAttributes(PathTo);
                // A read-only flag copied from the source is cleared by XOR, and only when it is
                // set, so no other attribute changes.
                if ((attr & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
                {
                    System.IO.File.SetAttributes(PathTo, attr ^ System.IO.FileAttributes.ReadOnly);
                }
                // The copy's last-write time is set to the moment of copying, not kept from the
                // source.
                System.IO.File.SetLastWriteTime(PathTo, DateTime.Now);
            }
            catch (Exception e)
            {
                ret = Common.CommonDef.FILE_COPY_ERR_CD;
                if (logWrite != null)
                {
                    logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} file copy error. " +
                        $"PathFrom={PathFrom} PathTo={PathTo}({e.Message}) ret={ret}");
                }
            }

            return ret;
        }

        /// <summary>
        /// Appends dirPath2 to dirPath1 one segment at a time, then normalises the separators.
        /// Example: ("C:\data", "a/b") gives "C:\data\a\b" on Windows.
        /// </summary>
        public static string CombinePath(string dirPath1, string dirPath2)
        {
            string path = dirPath1;

            char[] deli = { '/', '\\' };

            // Splitting on both '/' and '\' lets dirPath2 use either style. A leading or doubled
            // separator gives empty segments, which Path.Combine skips.
            string[] splits = dirPath2.Split(deli);
            for (int i = 0; i < splits.Length; i++)
            {
                // If a segment is a rooted path, Path.Combine throws away everything built so far
                // and starts again from that segment.
                path = System.IO.Path.Combine(path, splits[i]);
            }

            string path2 = ConvPathDelimiter(path);

            return path2;
        }

        /// <summary>
        /// Replaces both separator styles with the platform separator, e.g. "a/b\c" becomes "a\b\c"
        /// on Windows.
        /// </summary>
        public static string ConvPathDelimiter(string dirPath)
        {
            string path2 = dirPath.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);

            return path2;
        }

        /// <summary>
        /// Reads the fourth-from-last path segment as a number. For "root/12/34/JobA/file", the
        /// segments are root, 12, 34, JobA and file, so this returns 12. Convert.ToInt32 throws if
        /// that segment is not numeric, and a trailing separator adds an empty last segment that
        /// shifts the position.
        /// </summary>
        public static int GetProjectIdFromPath(string path)
        {
            string[] splits = SplitPathDelimiter(path);

            return Convert.ToInt32(splits[splits.Length - 4]);
        }

        /// <summary>
        /// Same layout as GetProjectIdFromPath, taking the third-from-last segment: 34 in
        /// "root/12/34/JobA/file".
        /// </summary>
        public static int GetJobIdFromPath(string path)
        {
            string[] splits = SplitPathDelimiter(path);
            return Convert.ToInt32(splits[splits.Length - 3]);
        }

        /// <summary>
        /// Returns null for a null input, so the Get...FromPath callers would then fail on
        /// splits.Length.
        /// </summary>
        public static string[] SplitPathDelimiter(string s)
        {
            if (s == null)
            {
                return null;
            }

            char[] deli = { '/', '\\' };

            return s.Split(deli);
        }

        /// <summary>
        /// Returns the second-from-last segment as text, e.g. JobA in "root/12/34/JobA/file".
        /// </summary>
        public static string GetJobNameFromPath(string path)
        {
            string[] splits = SplitPathDelimiter(path);

            return splits[splits.Length - 2];
        }


        /// <summary>
        /// Compresses a folder tree unless the top folder already has the Compressed attribute.
        /// Failures are logged by SetCompressFile and not returned, so the walk keeps going after
        /// an item fails.
        /// </summary>
        public static void SetCompressFolder(string path, LogWriter logWrite)
        {
            // Only the top folder's attribute is checked; if it is already compressed, none of its
            // contents are touched.
            if ((File.GetAttributes(path) & FileAttributes.Compressed) == 0)
            {
                // Every subdirectory at any depth is marked so that files created there later are
                // also compressed, then every existing file is compressed.
                string[] dirs = Directory.GetDirectories(path, "*", SearchOption.AllDirectories);
                for (int i = 0; i < dirs.GetLength(0); i++)
                {
                    SetCompressFile(dirs[i], logWrite);
                }
                string[] files = Directory.GetFiles(path, "*", SearchOption.AllDirectories);
                for (int i = 0; i < files.GetLength(0); i++)
                {
                    SetCompressFile(files[i], logWrite);
                }
                // The top folder is done last, so the check above still reports it uncompressed if
                // the walk over its contents was cut short.
                SetCompressFile(path, logWrite);
            }

            return;
        }

        /// <summary>
        /// Opens path, which may be a file or a directory, and sets default NTFS compression on it
        /// through DeviceIoControl. Errors are logged with the Win32 error code; logWrite is used
        /// without a null check here.
        /// </summary>
        public static void SetCompressFile(string path, LogWriter logWrite)
        {
            // Share mode 0 asks for exclusive access, so a file that is open elsewhere fails to
            // open and is only logged.
            IntPtr hFile = CreateFile(path, GENERIC_READ | GENERIC_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, FILE_FLAG_BACKUP_SEMANTICS | FILE_ATTRIBUTE_NORMAL, IntPtr.Zero);
            // CreateFile returns INVALID_HANDLE_VALUE (-1) on failure; no handle is open in that
            // case, so nothing is closed.
            if (hFile == (IntPtr)(-1))
            {
                logWrite.Error($"{path} set compression error. " +
                                         $"ret={ Marshal.GetLastWin32Error().ToString()}");
            }
            else
            {
                int bytesReturned = 0;
                short format = COMPRESSION_FORMAT_DEFAULT;
                // sizeof(short) gives the two-byte size of the format value; this control code has
                // no output buffer.
                if (!DeviceIoControl(hFile, FSCTL_SET_COMPRESSION, ref format, sizeof(short), IntPtr.Zero, 0, ref bytesReturned, IntPtr.Zero))
                {

                    logWrite.Error($"{path} set compression error. " +
                                             $"error={Marshal.GetLastWin32Error()}");
                }
                // Closed whether or not the compression call succeeded.
                CloseHandle(hFile);
            }

        }

        /// <summary>
        /// UTF-8 counterpart of ShiftJisByteToString, decoding only the first length bytes of src.
        /// </summary>
        public static int UTF8ByteToString(ref byte[] src, int length, ref string dest, LogWriter logWrite)
        {
            int ret = Common.CommonDef.COMPLETED_CD;

            try
            {
                dest = System.Text.Encoding.UTF8.GetString(src, 0, length);

            }
            catch (Exception e)
            {
                ret = Common.CommonDef.STR_CONV_FAILED_CD;
                if (logWrite != null)
                {
                    logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} convert error({e.Message}) ret={ret}");
                }
            }

            return ret;
        }

        /// <summary>
        /// UTF-8 counterpart of StringToShiftJisByte; a null src is reported as STR_CONV_FAILED_CD.
        /// </summary>
        public static int StringToUTF8Byte(string src, ref byte[] dest, LogWriter logWrite)
        {
            int ret = Common.CommonDef.COMPLETED_CD;

            try
            {
                dest = System.Text.Encoding.UTF8.GetBytes(src);
            }
            catch (Exception e)
            {
                ret = Common.CommonDef.STR_CONV_FAILED_CD;
                if (logWrite != null)
                {
                    logWrite.Error($"{LogWriter.GetMethodName(MethodInfo.GetCurrentMethod())} convert error({e.Message}) ret={ret}");
                }
            }

            return ret;
        }
    }
}
