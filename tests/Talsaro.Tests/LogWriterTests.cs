/*
 * Checks the file log writer in a fresh temporary folder. One test checks that a formatted entry
 * lands in the named file. The other checks that size rotation keeps the current file and two
 * numbered generations.
 */
using System.IO;
using Talsaro.Utility.Log;
using Xunit;

namespace Talsaro.Tests
{
    public class LogWriterTests
    {
        [Fact]
        public void LogGoesToFileInFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            LogWriter.Initialize(dir, "test.log", 1, 2);
            LogWriter.Log("hello {0}", 42);
            Assert.Contains("hello 42", File.ReadAllText(Path.Combine(dir, "test.log")));
        }

        [Fact]
        public void RotatesBySizeKeepingTwoGenerations()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string log = Path.Combine(dir, "r.log");
            // The folder is not created beforehand. The AppendAllText below therefore relies on
            // Initialize having made it.
            LogWriter.Initialize(dir, "r.log", 1, 2);
            foreach (string word in new[] { "first", "second", "third" })
            {
                File.AppendAllText(log, new string('x', 1048576));  // reach the 1 MB limit
                LogWriter.Log(word);
            }
            // Each round pads the file past 1 MB, so each Log rotates before writing. After three
            // rounds, "third" is current, "second" is in .0 and "first" is in .1, and no .2 is
            // kept.
            Assert.Contains("third", File.ReadAllText(log));
            Assert.Contains("second", File.ReadAllText(log + ".0"));
            Assert.Contains("first", File.ReadAllText(log + ".1"));
            Assert.False(File.Exists(log + ".2"));
        }
    }
}
