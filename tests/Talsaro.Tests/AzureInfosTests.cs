/*
 * Checks that two Azure histories persist as most-recent-first lists: connection strings are kept
 * to ten, and home paths are kept by path, each with its latest connection string. Both files are
 * deleted first under the data home set by DataRegistConfigTests.UseDataHome, so each run starts
 * from empty histories.
 */
using System.IO;
using System.Linq;
using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using Xunit;

namespace Talsaro.Tests
{
    public class AzureInfosTests
    {
        [Fact]
        public void ConnectStringAndTalsaroHomeHistoriesPersist()
        {
            DataRegistConfigTests.UseDataHome();
            Directory.CreateDirectory(Path.Combine(Define.GetTalsaroConfDir(), Define.ENGINEER_NAME));
            Directory.CreateDirectory(Path.Combine(Define.GetTalsaroConfDir(), Define.VIEWER_NAME));
            File.Delete(Path.Combine(Define.GetTalsaroConfDir(), Define.ENGINEER_NAME, AzureInfo.ENGINEER_FILE_NAME));
            File.Delete(Path.Combine(Define.GetTalsaroConfDir(), Define.VIEWER_NAME, AzureInputHistory.VIEWER_FILE_NAME));

            AzureInfo info = AzureInfo.GetCurrentAzureInfo();
            // Eleven strings, conn0 to conn10, go in; the expected list has ten and no conn0, so
            // the oldest entry drops once the list passes ten.
            for (int i = 0; i <= 10; i++)
            {
                info.UpdateConnectStringHistory("conn" + i);
            }
            // Adding conn5 again moves it to the front instead of adding a second copy: conn5,
            // conn10 to conn6, then conn4 to conn1.
            info.UpdateConnectStringHistory("conn5");
            string[] expected = new[] { "conn5", "conn10", "conn9", "conn8", "conn7", "conn6", "conn4", "conn3", "conn2", "conn1" };
            Assert.Equal(expected, AzureInfo.GetCurrentAzureInfo().ConnectStringHistory);

            AzureInputHistory homes = AzureInputHistory.GetCurrentAzureInputHistory();
            homes.UpdateTalsaroHomeHistory("c/home1", "connA");
            homes.UpdateTalsaroHomeHistory("c/home2", "connB");
            // Adding c/home1 again replaces its connection string with connC, and the delete
            // removes c/home2, so one entry is left.
            homes.UpdateTalsaroHomeHistory("c/home1", "connC");
            homes.DeleteTalsaroHomeHistory("c/home2");
            AzureInput[] read = AzureInputHistory.GetCurrentAzureInputHistory().TalsaroHomeHistory;
            Assert.Equal(new[] { "c/home1:connC" }, read.Select(h => h.Path + ":" + h.ConnectString));
            Assert.True(File.Exists(Path.Combine(Define.GetTalsaroConfDir(), Define.VIEWER_NAME, AzureInputHistory.VIEWER_FILE_NAME)));
        }
    }
}
