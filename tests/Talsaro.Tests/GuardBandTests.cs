/*
 * Checks GuardBandDefine's project folder layout and string compression, and the XML round trip of
 * BaseGraphInfo. It resamples plot data to a new cycle, reads a band file with a moving average,
 * and finds start-trigger points in plot data. Graph builds a graph whose plot string is
 * compressed CSV lines. The second column of each line is the plotted value, as the PlotData
 * assertions show.
 */
using System.Collections.Generic;
using System.IO;
using Talsaro.App.Common;
using Xunit;

namespace Talsaro.Tests
{
    public class GuardBandTests
    {
        private static BaseGraphInfo Graph(int cycle, string csvLines)
        {
            var info = new BaseGraphInfo { Cycle = cycle, SignalName = "温度" };
            // PlotStr holds the CSV text compressed; once loaded from XML it appears as the parsed
            // PlotData list.
            info.GraphData.PlotStr = GuardBandDefine.CompressString(csvLines, 0);
            return info;
        }

        [Fact]
        public void FoldersStringsAndBaseGraphs()
        {
            string home = DataRegistConfigTests.UseDataHome();
            string folder = GuardBandDefine.GetProjectFolderPath(5, "dest");
            // The project id 5 is zero-padded to six digits, and the folder is created by the call
            // itself.
            Assert.Equal(Path.Combine(home, "Conf", "TalsaroViewer", "GuardBand", "dest", "Setting", "Project#000005"), folder);
            Assert.True(Directory.Exists(folder));
            Assert.Equal("帯グラフ", GuardBandDefine.DecompressString(GuardBandDefine.CompressString("帯グラフ", 0), 0));

            string xml = Graph(100, "1000,1\n1001,2\n1002,3\n1003,4").ToXMLString(false);
            BaseGraphInfo info = BaseGraphInfo.LoadFromXMLString(xml);
            Assert.Equal("温度", info.SignalName);
            Assert.Equal(new List<double> { 1, 2, 3, 4 }, info.GraphData.PlotData);
            GuardBandDefine.SetPlotCycle(info, 200);      // average pairs
            Assert.Equal(new List<double> { 1, 2.5 }, info.GraphData.PlotData);
            // Cycle is set to 200 by hand so the next resampling starts from the cycle the data
            // now have.
            info.Cycle = 200;
            GuardBandDefine.SetPlotCycle(info, 100);      // linear interpolation
            // The new middle point 1.75 lies halfway between 1 and 2.5.
            Assert.Equal(new List<double> { 1, 1.75, 2.5 }, info.GraphData.PlotData);
            // Reloaded because the calls above rewrote PlotData.
            info = BaseGraphInfo.LoadFromXMLString(xml);
            GuardBandDefine.SetPlotCycle(info, 150);      // not a multiple: one average per sampling cycle
            Assert.Equal(new List<double> { 1, 2.5, 4 }, info.GraphData.PlotData);

            // band file: moving average over the values read, blank lines not counted
            BaseGraphInfo band = Graph(100, "1,2\n\n2,4\n3,6");
            band.Average = 2;
            string path = Path.Combine(folder, "band.xml");
            File.WriteAllText(path, band.ToXMLString(false));
            BaseGraphInfo read = BaseGraphInfo.ReadBandFile(path);
            // Three values (2, 4, 6) are read because the blank line is skipped. With Average 2
            // they become 2, then (2+4)/2 = 3, then (4+6)/2 = 5.
            Assert.Equal(3, read.GraphData.PlotNum);
            Assert.Equal(new List<double> { 2, 3, 5 }, read.GraphData.PlotData);
        }

        /// <summary>
        /// Each case expects the indices where the condition turns true after being false, and the
        /// first sample never counts. For example, GE 2 over 1,2,3,1,2 gives 1 and 4, while index 2
        /// is skipped because the condition is still true there. RE and FE take no value, and a
        /// non-numeric value finds nothing.
        /// </summary>
        [Theory]
        [InlineData("GE", "2", new double[] { 1, 2, 3, 1, 2 }, new[] { 1, 4 })]
        [InlineData("EQ", "2", new double[] { 2, 2, 1, 2 }, new[] { 3 })]
        [InlineData("LT", "2", new double[] { 3, 1, 0, 3, 1 }, new[] { 1, 4 })]
        [InlineData("RE", "", new double[] { 0, 1, 1, 0, 1 }, new[] { 1, 4 })]
        [InlineData("FE", "", new double[] { 1, 0, 1, 0 }, new[] { 1, 3 })]
        [InlineData("GT", "x", new double[] { 0, 5 }, new int[0])]
        public void TriggerEdges(string cond, string val, double[] plots, int[] expected)
        {
            var data = new GraphData { PlotData = new List<double>(plots), PlotNum = plots.Length };
            var trigger = new StartTriggerData { Cond = cond, Val = val };
            Assert.Equal(expected, GuardBandDefine.GetTriggerGraphData(trigger, data));
        }
    }
}
