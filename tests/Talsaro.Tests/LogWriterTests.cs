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
    }
}
