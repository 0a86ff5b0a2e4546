/*
 * Covers FileController's file, directory, stream, encoding and path helpers, which return 0 on
 * success and a CommonDef error code on failure. It also covers the registry-backed language and
 * trial checks. The first test chains its steps on one scratch tree, so each step depends on the
 * files the earlier steps left.
 */
using System.IO;
using System.Text;
using Microsoft.Win32;
using Talsaro.App.Common;
using Talsaro.App.DataManagerUtility;
using Xunit;
using LogWriter = Talsaro.App.DataManagerUtility.LogWriter;

namespace Talsaro.Tests
{
    public class FileControllerTests
    {
        [Fact]
        public void FilesDirectoriesAndEncodings()
        {
            string root = Path.GetDirectoryName(TalsaroXmlTests.TempFile("x"));
            string a = Path.Combine(root, "a", "b"), moved = Path.Combine(root, "m");
            Assert.Equal(0, FileController.CreateDirectory(a, null));
            Assert.Equal(0, FileController.MoveDirectory(Path.Combine(root, "a"), moved, null));
            Assert.True(Directory.Exists(Path.Combine(moved, "b")));
            // Moving a directory that does not exist returns FILE_MOVE_ERR_CD instead of throwing.
            Assert.Equal(CommonDef.FILE_MOVE_ERR_CD, FileController.MoveDirectory(Path.Combine(root, "none"), Path.Combine(root, "n2"), null));

            string file = Path.Combine(moved, "data.bin");
            byte[] image = { 1, 2, 3, 4, 5 };
            Assert.Equal(0, FileController.CreateFile(file, ref image, null));
            FileStream rw = null;
            Assert.Equal(0, FileController.CreateStreamReaderWriter(file, ref rw, null));
            byte[] patch = { 9, 9 }, part = new byte[3];
            // Writing {9,9} at offset 2 and then reading three bytes from offset 1 through the
            // same stream gives {2,9,9}. The whole file becomes {1,2,9,9,5}.
            Assert.Equal(0, FileController.SeekWrite(file, ref rw, 2, ref patch, null));
            Assert.Equal(0, FileController.SeekRead(file, ref rw, 1, ref part, null));
            rw.Close();
            Assert.Equal(new byte[] { 2, 9, 9 }, part);
            byte[] read = null;
            Assert.Equal(0, FileController.ReadFileImage(file, ref read, null));
            Assert.Equal(new byte[] { 1, 2, 9, 9, 5 }, read);
            Assert.Equal(CommonDef.FILE_NOT_FOUND_CD, FileController.ReadFileImage(file + ".none", ref read, null));

            LogWriter log = null;
            // CopyFile takes the source folder, the target folder and the file name separately,
            // and here it gets a null log writer.
            Assert.Equal(0, FileController.CopyFile(moved, Path.Combine(root, "copy"), "data.bin", ref log));
            // The copy is moved back over the existing original path, which leaves the copy folder
            // without the file.
            Assert.Equal(0, FileController.MoveFile(Path.Combine(root, "copy", "data.bin"), file, null));
            Assert.False(File.Exists(Path.Combine(root, "copy", "data.bin")));

            string text = Path.Combine(root, "sjis.txt");
            // The text is written in code page 932, Shift-JIS. ReadLine returning the first line
            // intact shows the reader decodes that code page and drops the CRLF.
            File.WriteAllText(text, "日本語\r\nline2", Encoding.GetEncoding(932));
            StreamReader reader = null;
            string line = null;
            Assert.Equal(0, FileController.CreateStreamReader(text, ref reader, null));
            Assert.Equal(0, FileController.ReadLine(text, ref reader, ref line, null));
            reader.Close();
            Assert.Equal("日本語", line);

            byte[] bytes = null;
            string s = null, b64 = null;
            Assert.Equal(0, FileController.StringToBase64String("設定", ref b64, null));
            Assert.Equal(0, FileController.Base64StringToByte(b64, ref bytes, null));
            // Decoding the base64 bytes as Shift-JIS restores the text, so StringToBase64String
            // encodes the Shift-JIS bytes of its input.
            Assert.Equal(0, FileController.ShiftJisByteToString(ref bytes, bytes.Length, ref s, null));
            Assert.Equal("設定", s);
            Assert.Equal(0, FileController.StringToUTF8Byte("ü値", ref bytes, null));
            Assert.Equal(0, FileController.UTF8ByteToString(ref bytes, bytes.Length, ref s, null));
            Assert.Equal("ü値", s);
            Assert.Equal(0, FileController.StringToShiftJisByte("値", ref bytes, null));
            Assert.Equal(0, FileController.ByteToBase64String(ref bytes, ref s, null));
            Assert.Equal("kmw=", s);
            // Text that is not base64 returns STR_CONV_FAILED_CD.
            Assert.Equal(CommonDef.STR_CONV_FAILED_CD, FileController.Base64StringToByte("not base64!", ref bytes, null));

            Assert.Equal(0, FileController.DeleteFile(file, null));
            Assert.Equal(0, FileController.DeleteDirectory(moved, null));
            Assert.False(Directory.Exists(moved));
        }

        [Fact]
        public void PathHelpers()
        {
            // Both kinds of slash in the relative part are split into separate segments before
            // combining.
            Assert.Equal(Path.Combine("top", "12", "34", "job", "file.dat"), FileController.CombinePath("top", "12/34\\job/file.dat"));
            string path = "C:\\data\\12\\34\\jobname\\file.dat";
            // For a path laid out as data/project/job/jobname/file, the project id, job id and job
            // name come from those segments with either separator.
            Assert.Equal(12, FileController.GetProjectIdFromPath(path));
            Assert.Equal(34, FileController.GetJobIdFromPath("/data/12/34/jobname/file.dat"));
            Assert.Equal("jobname", FileController.GetJobNameFromPath(path));
            Assert.Null(FileController.SplitPathDelimiter(null));
        }

        // the language value sits in the key the trial check reads, so both run here one after the other
        [Fact]
        public void LanguageFromRegistryAndTrialCheckRefuses()
        {
            var lang = new RegInfoGOT(RegInfoGOT.RegNameGOT.LANGS);
            var installDate = new RegInfoGOT(RegInfoGOT.RegNameGOT.InstallDate);
            try
            {
                // Starts with no language value, which counts as not English.
                Assert.False(FileController.IsEnglish());
                RegistryAccessor.GetInstance().SetStringValue(lang, "en");
                Assert.True(FileController.IsEnglish());

                // no serial number: trial; no, expired or unreadable install date: refused
                Assert.True(TrialCheck.IsTrialMode());
                Assert.False(TrialCheck.CanExecuteProcess());
                // An install date 31 days old in month-day-year form is still refused.
                RegistryAccessor.GetInstance().SetStringValue(installDate, System.DateTime.Today.AddDays(-31).ToString("M-d-yyyy", System.Globalization.CultureInfo.InvariantCulture));
                Assert.False(TrialCheck.CanExecuteProcess());
                RegistryAccessor.GetInstance().SetStringValue(installDate, "2024/01/01");
                Assert.False(TrialCheck.CanExecuteProcess());
            }
            finally
            {
                // Both values are removed from the 32-bit view of LocalMachine so later runs again
                // start with no language and no install date. Values that are missing are ignored.
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(lang.SubKey, true))
                {
                    key?.DeleteValue(lang.Name, false);
                    key?.DeleteValue(installDate.Name, false);
                }
            }
        }
    }
}
