/*
 * Writes timestamped log lines that are filtered by level to a single file, and rotates that file
 * into numbered copies once it reaches a size limit. Initialize or InitializeImport must run
 * first, because until then every write is silently dropped. The five level methods capture the
 * caller's stack frame and pass it to DoWrite. Under one lock, DoWrite checks the size, rotates if
 * needed, formats the line and appends it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Talsaro.App.DataManagerUtility
{
    public class LogWriter
    {
        private string _filePath = "";
        private string _fileName = "";
        /// <summary>
        /// Number of rotated copies kept. With 5, files with the suffixes .0 through .5 can exist
        /// after repeated rotations.
        /// </summary>
        private int _maxLogFileCnt = 5;
        /// <summary>
        /// Size limit in bytes (1048576 is 1 MiB). Initialize resets it to this value and
        /// InitializeImport sets 10 MiB.
        /// </summary>
        private int _maxLogFileSize = 1048576;
        /// <summary>
        /// Lowest level that is written: 0 Debug, 1 Info, 2 Warn, 3 Error, 4 Fatal.
        /// </summary>
        private int _minLogLevel = 1;
        /// <summary>
        /// Serializes configuration, rotation and appends so that two threads cannot rotate or
        /// write the file at the same time.
        /// </summary>
        private object SyncObject_LogWrite = new object();
        private bool _initialized;

        public void Initialize(string path, string file, int maxLog, int minLevel) 
        { 
            lock (SyncObject_LogWrite)
            { 
                _filePath =  path;
                _fileName = file;
                _maxLogFileCnt = maxLog;
                _minLogLevel =  minLevel;
                _maxLogFileSize = 1024 * 1024;
                // If the directory cannot be created, logging falls back to the current working
                // directory instead of failing.
                try
                {
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                }
                catch
                {
                    _filePath = ".";
                }
                _initialized = true;
            }
        }
        public void InitializeImport(string path, string file, int maxLog, int minLevel)
        {
            lock (SyncObject_LogWrite)
            {
                _filePath = path;
                _fileName = file;
                _maxLogFileCnt = maxLog;
                _minLogLevel = minLevel;
                // Same as Initialize except that the size limit is 10485760 bytes, ten times
                // larger.
                _maxLogFileSize = 1024 * 1024 * 10;
                try
                {
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                }
                catch
                {
                    _filePath = ".";
                }
                _initialized = true;
            }
        }

        public int GetMinLogLevel()
        {
            return _minLogLevel;
        }

        public static string GetMethodName(MethodBase info)
        {
            // Produces text such as "[ LogWriter::Initialize() ]" for use at the start of a
            // message.
            return string.Format( "[ {0}::{1}() ]" , info.DeclaringType.Name , info.Name );
        }

        private void DoWrite(string type, StackFrame sf, string format, params object[] arg)
        {
            string fileName = " ";
            string Path = "";
            string bud = "";
            int lineNo = 0;
            lock (SyncObject_LogWrite)
            { 
                if (_initialized)
                {
                    try
                    {
                        Path = System.IO.Path.Combine(_filePath, _fileName);
                        
                        // The line number is 0 when no debugging symbols are available. In that
                        // case the file field stays a single space and the line shows "::(0)".
                        if (sf.GetFileLineNumber() != 0)
                        {
                            lineNo = sf.GetFileLineNumber();
                            fileName = sf.GetFileName();
                            // Keeps only the part after the last backslash, so a full source path
                            // is reduced to its file name.
                            fileName = fileName.Remove( 0 , fileName.LastIndexOf("\\") + 1 );
                        }
                        FileInfo fi = new FileInfo(Path);
                        if (fi.Exists)
                        {
                            // Rotation happens before the append, so the new line starts a fresh
                            // file once the old one has reached the limit.
                            if (fi.Length >= _maxLogFileSize)
                            {
                                RotateLogFile();
                            }
                        }
        
                        DateTime now = DateTime.Now;
                        // The caller's format string is embedded unchanged as the last field, so
                        // its placeholders survive into bud and are filled in by WriteLine below.
                        bud = string.Format("{0:yyyy-MM-dd HH:mm:ss}.{1:000} [{2}] <<{3}::({4})>> {5}" , 
                             now , now.Millisecond , type , fileName , lineNo , format );
                        // Line breaks inside the format become "@" so that each entry stays on one
                        // physical line. Breaks inside argument values are not replaced.
                        bud = bud.Replace("\r\n", "@");
                        bud = bud.Replace("\n", "@");
                        // Append mode creates the file if it is absent. FileShare.ReadWrite lets
                        // others read or write the file while it is open here.
                        using (FileStream fs = new FileStream(Path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                        {
                            using (StreamWriter writer = new StreamWriter(fs))
                            {
                                // With no arguments the text is written literally, so braces in a
                                // plain message are not treated as placeholders. With arguments,
                                // for example format "count={0}" and arg 3, the line ends with
                                // "count=3".
                                if (arg.Length == 0)
                                {
                                    writer.WriteLine(bud);
                                }
                                else
                                {
                                    writer.WriteLine(bud, arg);
                                }
                                writer.Flush();

                                writer.Close();
                                fs.Close();
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public void Debug(string format, params object[] arg)
        {
            // Each level method writes only when the configured minimum is at or below its own
            // level. With a minimum of 2, Warn, Error and Fatal are written and Debug and Info are
            // dropped.
            if (_minLogLevel <= 0)
            {
                // Frame 1 is the code that called Debug, so the logged file and line point at the
                // caller and not at this class.
                StackFrame myStackFrame = new StackFrame(1 , true );
                DoWrite("Debug", myStackFrame , format, arg );
            }
        }

        public void Info(string format, params object[] arg)
        {
            if (_minLogLevel <= 1)
            {
                StackFrame myStackFrame = new StackFrame(1, true);
                DoWrite("Info", myStackFrame, format, arg );
            }
        }

        public void Warn(string format, params object[] arg)
        {
            if (_minLogLevel <= 2)
            {
                StackFrame myStackFrame = new StackFrame(1, true);
                DoWrite("Warn", myStackFrame, format, arg );
            }
        }

        public void Error(string format, params object[] arg)
        {
            if (_minLogLevel <= 3)
            {
                StackFrame myStackFrame = new StackFrame(1, true);
                DoWrite("Error", myStackFrame, format, arg );
            }
        }

        public void Fatal(string format, params object[] arg)
        {
            if (_minLogLevel <= 4)
            {
                StackFrame myStackFrame = new StackFrame(1, true);
                DoWrite("Fatal", myStackFrame, format, arg );
            }
        }

        private void RotateLogFile()
        {
            string fileName1;
            string fileName2;

            // Shifts copies from the highest suffix downward. With a count of 5, .4 is copied over
            // .5, then .3 over .4, and so on down to .0 over .1, so no copy is overwritten before
            // it has moved.
            for (int count = _maxLogFileCnt; 0 < count; count--)
            {
                fileName1 = System.IO.Path.Combine(_filePath, _fileName + "." + (count - 1).ToString());
                fileName2 = System.IO.Path.Combine(_filePath, _fileName + "." + (count).ToString());

                if (File.Exists(fileName1))
                {
                    File.Copy(fileName1, fileName2, true);
                }
            }

            if (0 <= _maxLogFileCnt)
            {
                fileName1 = System.IO.Path.Combine(_filePath, _fileName);
                fileName2 = System.IO.Path.Combine(_filePath, _fileName + ".0");
                // The current log becomes .0 and is then deleted, so the next append in DoWrite
                // creates a new, empty file.
                File.Copy(fileName1, fileName2, true);
            }

            fileName1 = System.IO.Path.Combine(_filePath, _fileName);
            File.Delete(fileName1);
        }
    }
}
