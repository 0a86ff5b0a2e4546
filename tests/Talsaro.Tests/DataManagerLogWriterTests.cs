/*
 * Checks the log writer's level filter and its size-based rotation on one log in a temp directory.
 * Debug lines are dropped while Info through Fatal are written. Once the file reaches 1 MB, the
 * next line rotates it to .0 and pushes the old .0 to .1.
 */
using System.IO;
using Xunit;
using LogWriter = Talsaro.App.DataManagerUtility.LogWriter;

namespace Talsaro.Tests
{
    public class DataManagerLogWriterTests
    {
        [Fact]
        public void LevelsAndRotation()
        {
            string dir = Path.Combine(Path.GetDirectoryName(TalsaroXmlTests.TempFile("x")), "log");
            var log = new LogWriter();
            log.Initialize(dir, "app.log", 1, 1);
            string file = Path.Combine(dir, "app.log");

            log.Debug("hidden {0}", 1);
            log.Info("info {0}", 2);
            log.Warn("warn");
            log.Error("error {0}", "x");
            log.Fatal("fatal");
            string text = File.ReadAllText(file);
            Assert.DoesNotContain("hidden", text);
            Assert.Contains("[Info]", text);
            Assert.Contains("info 2", text);
            Assert.Contains("[Fatal]", text);

            // a file of 1 MB or more moves to .0 (and .0 to .1) before the next line
            string big = new string('x', 600 * 1024);
            // Two 600 KiB lines make 1,228,800 bytes, past the 1,048,576-byte limit, so the next
            // line rotates the file and starts a fresh one.
            log.Info(big); log.Info(big);
            log.Info("first after rotation");
            Assert.True(new FileInfo(file + ".0").Length > 1024 * 1024);
            Assert.True(new FileInfo(file).Length < 1024);
            log.Info(big); log.Info(big);
            log.Info("second after rotation");
            Assert.Contains("first after rotation", File.ReadAllText(file + ".0"));
            // After the second rotation the earlier short line has moved from the live file to .0,
            // and .1 holds the older big lines.
            Assert.DoesNotContain("first after rotation", File.ReadAllText(file + ".1"));
            Assert.Contains("second after rotation", File.ReadAllText(file));
            Assert.False(File.Exists(file + ".2"));
        }
    }
}
