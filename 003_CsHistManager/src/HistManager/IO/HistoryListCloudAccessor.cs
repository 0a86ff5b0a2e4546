/*
 * Cloud-storage variant of HistoryListAccessor that sends listing, name extraction and reading of
 * list files to an AbsCloudStorageAdapter and builds bin paths with '/' separators, so the
 * inherited LoadSummary runs unchanged over blobs. End times cannot be written back, so a load
 * that needs that write ends with IsLoadError set. GetOldHistData separately reads one row by row
 * index from list streams that are already open.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Talsaro.App.DaldaVik;
using Talsaro.App.Common;
using Talsaro.Utility.Log;

namespace Talsaro.App.HistManager
{
	/// <summary>
	/// List of Historical File
	/// </summary>
	public class HistoryListCloudAccessor : HistoryListAccessor
	{
		AbsCloudStorageAdapter storageAdapter;

		public HistoryListCloudAccessor(AbsCloudStorageAdapter storageAdapter)
		{
			this.storageAdapter = storageAdapter;
		}

		protected override string GetHistBinFilePath(string dataPath, HistoricalSummary summary)
		{
			string separator = "/";

			DateTime dt = summary.saveBeginTimeGMT; // 保存開始時間
			// Example: historicalId 42 and subId 3 give dataPath + "/Y…/M…/D…/" +
			// "HistoryId0000000042.000003.bin"; dataPath is joined as is.
			string path = string.Format(@"/Y{0:D4}/M{1:D2}/D{2:D2}", dt.Year, dt.Month, dt.Day) + separator;
			string binFile = string.Format("HistoryId{0:0000000000}.{1:000000}.bin", summary.historicalId, summary.historicalSubId);
			string historyPath = dataPath + path + binFile;
			return historyPath; //バイナリファイルのフルパス
		}

		protected override string GetFileName(string path)
		{
			return storageAdapter.GetFileName(path);
		}

		protected override void WriteEndTime(string listFile, HistoricalSummary summary)
		{
			// The throw lands in the outer catch of LoadSummary, which logs it and sets
			// IsLoadError before the list is cleared.
			throw new ApplicationException("Not Recover Write");
		}

		private readonly string HISTORY_LST_FILENAME_PATTERN = @"TalsaroHistory[0-9]{4}\.lst";
		protected override string[] GetHistoryLstFiles(string path)
		{
			return this.storageAdapter.GetBlobs(path, HISTORY_LST_FILENAME_PATTERN);
		}

		protected override StreamReader GetStreamReader(string path)
		{
			Stream stream = this.storageAdapter.GetBlobStream(path);
			return new StreamReader(stream, Encoding.GetEncoding("shift_jis"));
		}

		/// <summary>
		/// 不揮発ストレージのデータだけの問題なのでクラウド連番管理変更に合わないコードになるが更新は行わない
		/// </summary>
		public (int, int, DateTime) GetOldHistData(List<(string, Stream)> listfiles, ref int index)
		{
			(int, int, DateTime) result = (-1, 0, DateTime.Now);
			// Assumes 10000 rows per file and 104 bytes per row after the header plus 2. Example:
			// index 20003 starts in file 2 at byte 16 + 104 × 3 = 328; later files are read from
			// just after the header.
			int pointer = "[HISTORY_INFO]".Length + 2 + 104 * (index % 10000);
			int startFrom = index / 10000;
			try
			{
				for (int f = startFrom; f < listfiles.Count; f += 1)
				{
					listfiles[f].Item2.Seek(pointer, SeekOrigin.Begin);
					StreamReader file = new StreamReader(listfiles[f].Item2);
					// lstファイルの読み込み
					string line = ""; // 1行ずつ入る変数
					while ((line = file.ReadLine()) != null)
					{
						if (line[0] == '[') continue;
						index++;
						if (line[0] == '#') continue;
						if (line.Length > 102) continue;

						// カンマ区切りのデータを配列に代入（カンマはセパレータとして使われているだけで、データの区切りは別の方式を採用。後述。）
						char[] delimiterChars = { '=', ',' };
						string[] arrayHist = line.Split(delimiterChars);

						// 列数のチェック
						if (arrayHist.Length != 6) continue;

						// HistoryIdから履歴IDと履歴サブIDを取ってくる
						string[] idSplit = arrayHist[0].Split('.');

						if (idSplit.Length != 2) continue; // HistoryID."000000"　となっていないと履歴ではないので飛ばす

						result.Item1 = Convert.ToInt32(idSplit[0]);
						result.Item2 = Convert.ToInt32(idSplit[1]);
						// Only the first valid row is used; a still-saving row keeps the
						// DateTime.Now default as its time.
						if (arrayHist[4] == "----/--/-- --:--:--.---") break;
						result.Item3 = DateTime.Parse(arrayHist[4]);
						break;
					}
					if (result.Item1 != -1) break;
					pointer = "[HISTORY_INFO]".Length + 2;
				}
				// Each counted row raised index, so when a row is found the decrement leaves index
				// at that row's own index; found at start index 20003, it ends at 20003.
				index -= 1;
			}
			catch (Exception ex)
			{
				// On failure the partial result is returned, with Item1 still -1 if no row was
				// parsed.
				Talsaro.Utility.Log.LogCloudWriter.Error(ex.Message);
			}
			return result;
		}
	}
}
