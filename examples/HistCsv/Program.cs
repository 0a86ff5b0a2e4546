// Example of the history library on a local data folder: loads the project file, searches the history of
// every group in the data folder and writes it as batch CSV files.
//   TALSARO_DATA_HOME=<data home> mono HistCsv.exe <project file (.mpj)> <data folder (TalsaroData)> <output folder>
// The CSV export reads each history's project file by its number, as registered in the data home's
// Conf/ConfMng/TalsaroProject.lst.
using System;
using System.Collections;
using System.IO;
using Talsaro.App.Common;
using Talsaro.App.HistManager;
using Talsaro.App.Parser;

namespace HistCsv
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: HistCsv <project file (.mpj)> <data folder> <output folder>");
                return 2;
            }
            var reader = File.Exists(args[0]) ? new TalsaroXmlReader(args[0]) : null;   // the constructor opens the file
            if (reader == null || !reader.Read())
            {
                Console.Error.WriteLine("cannot read the project file " + args[0]);
                return 1;
            }
            ProjectConfig project = reader.ProjectConfigObj;
            var accessor = new HistFileAccessor { projectConfig = project };
            Directory.CreateDirectory(args[2]);
            for (int s = 0; s < project.ServerCount; s++)
            {
                ServerConfig server = project.GetServerByIndex(s);
                for (int d = 0; d < server.DriverCount; d++)
                {
                    DriverConfig driver = server.GetDriverByIndex(d);
                    for (int g = 0; g < driver.GroupList.Count; g++)
                    {
                        GroupConfig group = driver.GetGroupByIndex(g);
                        var condition = new SearchCondition
                        {
                            projectId = project.ProjectId, serverId = server.ServerId, driverId = driver.DriverId, groupId = group.GroupID,
                            isAllPeriod = true, isHitSavingData = true, searchTargetPath = args[1], targetAllSignals = true,
                        };
                        ArrayList summaries = accessor.SearchHistSummary(condition);
                        Console.WriteLine("{0}: {1} histories", group.GroupName, summaries == null ? 0 : summaries.Count);
                        if (summaries == null || summaries.Count == 0)
                        {
                            continue;
                        }
                        foreach (HistoricalSummary summary in summaries)
                        {
                            Console.WriteLine("  {0}.{1:000000}  {2:yyyy/MM/dd HH:mm:ss} - {3:yyyy/MM/dd HH:mm:ss} (GMT)  lot {4}",
                                summary.historicalId, summary.historicalSubId, summary.saveBeginTimeGMT, summary.saveEndTimeGMT, summary.primaryLotNumber.Trim());
                        }
                        ArrayList csvFiles = accessor.CreateBatchCsvHist(condition);
                        accessor.GetBatchCsvHistData(csvFiles, args[2]);
                        Console.WriteLine("  {0} CSV file(s) written to {1}", csvFiles.Count, args[2]);
                    }
                }
            }
            return 0;
        }
    }
}
