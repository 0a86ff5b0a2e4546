/*
 * Gathers constants, enums and static helpers for the guard band feature. Folder helpers build and
 * create a settings tree under the folder named by the TALSARO_DATA_HOME environment variable,
 * optionally split by destination and project, and GetAllFiles lists a tree recursively.
 * CompressString and DecompressString pack text through DeflateComp into Base64 and back.
 * SetPlotCycle resamples a BaseGraphInfo's plot list in place to a new sampling cycle, using Lcm
 * and Gcd when the cycles do not divide evenly. GetTriggerGraphData scans a graph for the points
 * where a trigger condition starts to hold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Talsaro.App.Common
{
	public class GuardBandDefine
	{
		/// <summary>
		/// 上下限値変更イベント引数
		/// </summary>
		public class OnLimitValueChangedEventArgs : EventArgs
		{
			/// <summary>
			/// 信号名
			/// </summary>
			public string SignalName { get; set; }

			/// <summary>
			/// upper limit
			/// </summary>
			public string UpperText { get; set; }

			/// <summary>
			/// lower limit
			/// </summary>
			public string LowerText { get; set; }
		}

		/// <summary>
		/// 比較グラフ情報 定数
		/// </summary>
		public const double 	ExpandRateMin				= 0.2;
		public const double 	ExpandRateMax				= 800;
		public const double 	RangeMax					= Double.MaxValue;
		public const double 	RangeMin					= 0.0;
		public const int 		AverageMax					= 2000;
		public const int 		AverageMin					= 1;
		public const int 		LevelMax					= 100;
		public const int 		SamplingMax					= 20000;
		public const int 		SummaryMax					= 100;

		/// <summary>
		/// 比較グラフ情報 種別
		/// </summary>
		public enum REFERENCE_DATA
		{
			/// <summary>
			/// Values start at 1, so a default-initialised REFERENCE_DATA (0) matches no member,
			/// and GetGraphModeForBaseData maps it to Normal through its default branch.
			/// </summary>
			SIMPLE_GRAPH	= 1,
			AVERAGE_GRAPH	= 2,
			MIN_MAX_GRAPH	= 3,
		}

		/// <summary>
		/// ガードバンド設定時の動作モード
		/// </summary>
		public enum SETTING_MODE
		{
			NONE	,	// アプリ起動中のモードが無い状態
			SAVE	,	// アプリ起動中のモードが無い状態にてガードバンド保存処理時
			SAVE_EDIT,	// アプリ起動中のモードが無い状態にてガードバンド編集保存処理時
			RELEASE	,	// アプリ起動中のモードが無い状態にてガードバンド解除処理時
			MANAGE_VIEWER,	// 枠管理の「今すぐ解除」でVIEWERが拠点ID所持無し時
			MANAGE_ENGINEER,	// 枠管理の「今すぐ解除」でENGINEERが拠点ID所持無し時
		}

		/// <summary>
		/// 対象グラフ情報のグラフ描画モード
		/// </summary>
		public enum EnumGraphMode
		{
			Normal			=0,		// 通常モード
			MaxMin			=1,		// MAX・MIN幅表示モード
			Historical		=2,		// 履歴グラフモード
			TargetTrigger	=3,		// 対象にトリガアラームを付与する(基本グラフベース時は使用禁止)
		}

		// ファイル一覧取得処理
		public static void GetAllFiles(string dir, ref ArrayList files)
		{
			// A folder's files are added before its subfolders are visited, giving a depth-first
			// list. An exception in any folder is logged and stops only that folder's branch;
			// everything added earlier is kept.
			try
			{
				string[] fs = Directory.GetFiles(dir);
				files.AddRange(fs);
				string[] ds = Directory.GetDirectories(dir);
				for (int i = 0; i < ds.Length; i++)
				{
					GetAllFiles(ds[i], ref files);
				}
			}
			catch (Exception e)
			{
				Talsaro.Utility.Log.LogWriter.Error(e.Message);
				Talsaro.Utility.Log.LogWriter.Error(e.StackTrace);
			}
		}

		// ディレクトリパスを取得
		public static string GetRootFolderPath(string destination)
		{
			// The environment value is joined by plain concatenation to a path that starts with a
			// separator, giving for example DATA_HOME/Conf/TalsaroViewer/GuardBand on a system
			// that uses '/'.
			string rootFolderPath = Environment.GetEnvironmentVariable("TALSARO_DATA_HOME") + Path.Combine(Path.DirectorySeparatorChar + "Conf", "TalsaroViewer", "GuardBand");

			if (string.IsNullOrEmpty(destination) == false)
			{
				rootFolderPath = Path.Combine(rootFolderPath, destination);
			}

			// Creation failures are swallowed here and below, and the path is returned whether or
			// not the folders exist.
			if (Directory.Exists(rootFolderPath) == false)
			{
				try
				{
					Directory.CreateDirectory(rootFolderPath);
				}
				catch
				{
				}
			}

			// The Setting folder always comes last, so destination "A" gives
			// .../GuardBand/A/Setting and an empty destination gives .../GuardBand/Setting.
			rootFolderPath = Path.Combine(rootFolderPath, "Setting");
			if (Directory.Exists(rootFolderPath) == false)
			{
				try
				{
					Directory.CreateDirectory(rootFolderPath);
				}
				catch
				{
				}
			}
			return rootFolderPath;
		}

		// プロジェクティフォルダパスを取得
		public static string GetProjectFolderPath(int projectId, string destination)
		{
			string folderPath = string.Empty;

			// A negative id selects the Setting folder itself. Otherwise the id is zero-padded to
			// six digits, so 42 gives Project#000042 and 1234567 gives Project#1234567.
			if (projectId < 0)
			{
				folderPath = GetRootFolderPath(destination);
			}
			else
			{
				folderPath = Path.Combine(GetRootFolderPath(destination), string.Format("Project#{0:000000}", projectId));
			}

			if (Directory.Exists(folderPath) == false)
			{
				try
				{
					Directory.CreateDirectory(folderPath);
				}
				catch
				{
				}
			}
			return folderPath;
		}

		// 引数として渡された文字列をデフレートメソッドにて圧縮し、Base64エンコードした文字列を返す
		public static string CompressString(string str, int encode=1)
		{
			using (MemoryStream ms = new MemoryStream())
			{
                Byte[] bytes = new Byte[0];

				// encode 1 selects UTF-8 and 0 selects Shift_JIS. Any other value leaves the byte
				// array empty, so the result is the compressed form of no input.
				if (encode == 1){
                    bytes = Encoding.UTF8.GetBytes(str);
				}
				else if (encode == 0){
                    Encoding enc = Encoding.GetEncoding("Shift_JIS");
                    bytes = enc.GetBytes(str);
				}

				ms.Write(bytes, 0, bytes.Length);
				using (MemoryStream outStream = DeflateComp.Compress(ms))
				{
					// The compressed bytes come back as Base64, so the result is plain ASCII text.
					return System.Convert.ToBase64String(outStream.ToArray());
				}
			}
		}

		// 引数として渡された文字列をデフレートメソッドにて解凍し、Base64デコードした文字列を返す
		public static string DecompressString(string str, int encode=1)
		{
			try
			{
				StringBuilder ss = new StringBuilder();
				Byte[] bytes1 = System.Convert.FromBase64String(str);

                // Any encode value other than 0 decodes as UTF-8. For text outside ASCII to come
                // back intact, the encode argument must match the one given to CompressString.
                Encoding enc = Encoding.UTF8;
				if (encode == 0){
                    enc = AsciiCharsUtil.GetSjisEncoding();
				}

				using (MemoryStream memoryStream1 = DeflateComp.Decompress(bytes1))
				{
                    using (StreamReader sr = new StreamReader(memoryStream1, enc))
                    {
                        memoryStream1.Seek(0, System.IO.SeekOrigin.Begin);
                        // Lines are rejoined with "\n", so "\r\n" breaks come back as "\n".
                        // TrimEnd then drops the final added newline along with any whitespace the
                        // original text ended with.
                        while (0 <= sr.Peek())
                        {
                            ss.Append(sr.ReadLine());
                            ss.Append("\n");
                        }
                    }
				}
				return ss.ToString().TrimEnd();

			}
			catch (Exception e)
			{
				Talsaro.Utility.Log.LogWriter.Error(e.Message);
				Talsaro.Utility.Log.LogWriter.Error(e.StackTrace);
				// Bad Base64, failed decompression or any other exception is logged and turned
				// into null, so callers must handle a null result.
				return null;
			}
		}

		/// <summary>
		/// 平均値取得
		/// </summary>
		/// <param name="plotData">プロットリスト</param>
		/// <param name="index">indexプロットのデータの参照開始位置</param>
		/// <param name="average">上書きする値</param>
		/// <returns>平均した値</returns>
		public static double CalcAverageValue(List<double> plotData, int index, int average)
		{
			double retValue = 0;
			int counter = average + 1;	//平均する数
			int syuturyokuDivisionalNum = 0;    //偏差７０が指定された場合、平均する数がプロットの残りの長さを超えてしまう。そのため、平均する数を算出する。
			double ZenkaiPlotValue = 0; //平均する数がプロットの残りの長さを超えてしまう場合(penultimateの値)を取得する。

            // Sums average values counting back from index: plotData[index], then
            // plotData[index-1], and so on. Once the position drops below 0, the last value read,
            // plotData[0], fills in, so the divisor always equals average. Example: data [2, 4,
            // 6], index 1, average 3 reads 4 and 2, pads with 2, and returns 8 / 3 ≈ 2.67. A
            // negative index gives 0, and average 0 gives 0/0, which is NaN.
            for (int dataCounter = 0; dataCounter < average; dataCounter++)
			{
				//最終プロット
				int nowIndex = index - dataCounter;    //*index以前の値を参照する。indexを指定してあげると分母が考慮されない。
				if (0 > nowIndex)
				{
					//最終プロットの時は最終プロットの値を足しこむ
					retValue += ZenkaiPlotValue;
					syuturyokuDivisionalNum += 1;
                    continue;
				}

				double plotData2 = plotData[nowIndex];
				retValue += plotData2;
				ZenkaiPlotValue = plotData2;
				syuturyokuDivisionalNum += 1;
            }
			return retValue / syuturyokuDivisionalNum;
        }


		/// <summary>
		/// プロットサイクルを再計算
		/// </summary>
		/// <param name="info">下地グラフ情報</param>
		/// <param name="samplingCycle">対象サンプリング周期</param>
		public static void SetPlotCycle(BaseGraphInfo info, int samplingCycle)
		{
			// サンプリング周期が同じ場合または、1件も対象データがない場合は、再計算しない。
			if (info.Cycle == samplingCycle 
				|| info.GraphData.PlotNum <= 0)
			{
				return;
			}

			// Cycle is the base graph's current spacing and samplingCycle the wanted one; a larger
			// target means fewer points and a smaller one more. Both branches replace PlotData and
			// PlotNum together.
			if (info.Cycle < samplingCycle)		// 下地グラフの周期のほうが小さい場合	サンプリング周期で再計算
			{
				List<double> tempPlot = new List<double>();

				// バイナリデータは間引き
				if (2 == info.DataType)
				{
					// A point is kept when the next output time, samplingCycle*i, falls before the
					// end of that point's interval, Cycle*(count+1). With Cycle 1 and
					// samplingCycle 3, indexes 0, 3, 6 and so on are kept, one point per three.
					int i = 0;
					int j = 0;
					int work = 0;
					for (int count = 0; count < info.GraphData.PlotNum; count++)
					{
						work = info.Cycle * (count + 1);
						j = samplingCycle * (i);
						if (j >= work)
						{
							continue;
						}
                        tempPlot.Add(info.GraphData.PlotData[count]);
						i++;
					}
				}
				// 一般数値データは平均値算出
				else
				{
					// 時間単位で平均をとる
					double average = 0;

					int number = 0;
					if (0 == samplingCycle % info.Cycle)
					{
						number = samplingCycle / info.Cycle;
					}
					else
					{
						int temp = Lcm(samplingCycle, info.Cycle);
						number = temp / info.Cycle;
					}

					int averageNum = 0;
					// The first point is kept as is. Later points are summed until the elapsed
					// time Cycle*count reaches the next output time samplingCycle*tempPlot.Count,
					// and then their mean is appended. With Cycle 1 and samplingCycle 3 the output
					// is p0, mean(p1..p3), mean(p4..p6); points left after the last full period
					// are dropped.
					tempPlot.Add(info.GraphData.PlotData[0]);
					for (int count = 1; count < info.GraphData.PlotNum; count++)
					{
						average += info.GraphData.PlotData[count];
						averageNum++;
						if (info.Cycle * count >= samplingCycle * tempPlot.Count)
						{
							double average2 = average / averageNum;
							tempPlot.Add(average2);
							average = 0;
							averageNum = 0;
						}
					}
				}

				// 登録データが一件もなければ、
				if (tempPlot.Count == 0)
				{
					// If nothing was produced, the original data stays unchanged.
					return;
				}

				info.GraphData.PlotNum = tempPlot.Count;
				info.GraphData.PlotData = tempPlot;
			}
			else if (info.Cycle > samplingCycle)		// 下地グラフの周期のほうが大きい場合	線形補完で再計算
			{
				List<double> tempPlot = new List<double>();

                //新規グラフ生成の場合、opsからの時系列データ取得ではデータ末尾に空データが格納されるため、その対策の最大データ件数
                const int MAX_REC_NUM = 10000;

                // バイナリデータは間引き
                if (2 == info.DataType)
				{
					int i = 0;
					int j = 0;
					int work = 0;
					for (int count = 0; count < info.GraphData.PlotNum; count++)
					{
						// Each source value is repeated for every output time inside its interval,
						// holding the value steady. With Cycle 3 and samplingCycle 1, every point
						// appears three times.
						work = info.Cycle * (count + 1);

						for (;;)
						{
							j = samplingCycle * (i);
							if (j >= work)
							{
								break;
							}

							tempPlot.Add(info.GraphData.PlotData[count]);
                            //新規グラフ生成の場合、opsからの時系列データ取得ではデータ末尾に空データが格納される
                            //空データまで生成に使用しないよう、最大データ件数に達したら中断する
                            if (MAX_REC_NUM <= tempPlot.Count)
                            {
                                info.GraphData.PlotNum = tempPlot.Count;
                                info.GraphData.PlotData = tempPlot;
                                return;
                            }
							i++;
						}
					}
				}
				// 一般数値データは線形補間
				else
				{
					// 間隔が等間隔の場合
					if (0 == info.Cycle % samplingCycle)
					{
						// When the target divides the base cycle, change evenly spaced points are
						// generated between each pair of neighbours, ending exactly on the later
						// value. Example: Cycle 4, samplingCycle 2 and data [10, 20] give change
						// 2, step 5 and output [10, 15, 20].
						int change = info.Cycle / samplingCycle;
						double beforeValue = info.GraphData.PlotData[0];
						tempPlot.Add(beforeValue);

						for (int count = 1; count < info.GraphData.PlotNum; count++) {

							// 増減値
							double increaseValue = (info.GraphData.PlotData[count] - beforeValue) / change;

							for (int count2 = 1; count2 <= change; count2++) {
								tempPlot.Add(beforeValue + increaseValue * count2);
                                //新規グラフ生成の場合、opsからの時系列データ取得ではデータ末尾に空データが格納される
                                //空データまで生成に使用しないよう、最大データ件数に達したら中断する
                                if (MAX_REC_NUM <= tempPlot.Count)
                                {
                                    info.GraphData.PlotNum = tempPlot.Count;
                                    info.GraphData.PlotData = tempPlot;
                                    return;
                                }
							}
							beforeValue = info.GraphData.PlotData[count];
						}
					}
					// 等間隔じゃない場合
					else
					{
						// Otherwise both cycles are aligned on their least common multiple.
						// devideGraphCycle source points are averaged into one value, which is
						// reached from the previous value in devideSamplingCycle interpolated
						// steps. Example: Cycle 3 and samplingCycle 2 give lcm 6, 2 source points
						// and 3 steps, so data [0, 4, 8] averages 4 and 8 to 6 and yields [0, 2,
						// 4, 6]. Source points after the last full block are not used.
						int lcm = Lcm(info.Cycle, samplingCycle);
						int devideGraphCycle = lcm / info.Cycle;           //何件分で1件分を作るか
						int devideSamplingCycle = lcm / samplingCycle;     //何件に分けるか

						double averageGraph = 0;
						double beforeValue = info.GraphData.PlotData[0];
						tempPlot.Add(beforeValue);
						for (int count = 1; count < info.GraphData.PlotNum; count++) {
							averageGraph += info.GraphData.PlotData[count];

							// 1件分の期間が終わる場合
							if (0 == count % devideGraphCycle) {
								// 1件分
								double oneAverageGraph = averageGraph / devideGraphCycle;
								// 増減値
								double increaseValue = (oneAverageGraph - beforeValue) / devideSamplingCycle;
								for (int count2 = 1; count2 <= devideSamplingCycle; count2++) {
									tempPlot.Add(beforeValue + increaseValue * count2);
                                    if (MAX_REC_NUM <= tempPlot.Count)
                                    {
                                        info.GraphData.PlotNum = tempPlot.Count;
                                        info.GraphData.PlotData = tempPlot;
                                        return;
                                    }
								}
								beforeValue = oneAverageGraph;
								averageGraph = 0;
							}
						}
					}
				}
				
				if (tempPlot.Count == 0)
				{
					return;
				}

				info.GraphData.PlotNum = tempPlot.Count;
				info.GraphData.PlotData = tempPlot;
			}
		}

		private static int Lcm(int num1, int num2)
		{
			// Dividing by the gcd before multiplying keeps the intermediate value smaller; Lcm(4,
			// 6) is 4 / 2 * 6 = 12.
			return (num1 / Gcd(num1, num2)) * num2;
		}

		private static int Gcd(int num1, int num2)
		{
			// Euclid's algorithm with the larger argument first: Gcd(6, 4) goes to Gcd(4, 2), then
			// to Gcd(2, 0), which returns 2.
			if (num1 < num2)
			{
				return Gcd(num2, num1);
			}

			if (num2 == 0)
			{
				return num1;
			}

			return Gcd(num2, (num1 % num2));
		}

		/// <summary>
		/// トリガ情報からグラフデータを参照し、XMLに登録する情報の生成
		/// </summary>
		/// <param name="stTrgDat">トリガ情報</param>
		/// <param name="trGraphData">トリガ対象グラフ</param>
		/// <returns>トリガ判定するグラフのindexリスト</returns>
		public static List<int> GetTriggerGraphData(StartTriggerData stTrgDat, GraphData trGraphData)
		{
			List<int> trgGraphIndexs = new List<int>();

			// Define converts the condition text to an operator. Only the rising and falling edge
			// operators work without a numeric value; for the others, a Val that does not parse
			// returns an empty list.
			Define.OPERATOR_TYPE_EDGE_ALARM opType = Define.ConvertXmlStringToEdgeAlarmOperatorType(stTrgDat.Cond);

			double targetValue = 0;
			if ((opType != Define.OPERATOR_TYPE_EDGE_ALARM.RE && opType != Define.OPERATOR_TYPE_EDGE_ALARM.FE) &&
				  Double.TryParse(stTrgDat.Val, out targetValue) != true)
			{
				return trgGraphIndexs;
			}

			for (int iCounter = 0; iCounter < trGraphData.PlotNum; iCounter++)
			{
				// 条件を満たすデータのみTriggerにセット
				if (iCounter == 0)
				{
					// Index 0 is skipped because every condition compares a point with the one
					// before it.
					continue;
				}

				double graphData = trGraphData.PlotData[iCounter];

				// Each comparison case adds an index only when the point meets the condition and
				// its predecessor does not, that is, where the condition starts to hold. Example:
				// GT with value 5 over [3, 6, 7, 4, 8] yields [1, 4]; index 2 is left out because
				// 6 already exceeded 5. EQ, NE, LE and GE test equality through
				// CompareDoubleValue, and an operator with no case adds nothing.
				switch (opType)
				{
					case Define.OPERATOR_TYPE_EDGE_ALARM.EQ:	// 　＝
						if (!CompareDoubleValue(graphData, targetValue))
						{
							continue;
						}

						if (iCounter == 0)
						{
							trgGraphIndexs.Add(iCounter);
							continue;
						}

						double beforData = trGraphData.PlotData[iCounter - 1];
						if (CompareDoubleValue(beforData, targetValue))
						{
							continue;
						}

						trgGraphIndexs.Add(iCounter);

						break;
					case Define.OPERATOR_TYPE_EDGE_ALARM.NE:	// 　≠
						if (CompareDoubleValue(graphData, targetValue)) 
						{
							continue;
						}

						if (iCounter == 0)
						{
							trgGraphIndexs.Add(iCounter);
							continue;
						}

						double beforData2 = trGraphData.PlotData[iCounter - 1];
						if (! CompareDoubleValue(beforData2, targetValue))
						{
							continue;
						}

						trgGraphIndexs.Add(iCounter);

						break;
					case Define.OPERATOR_TYPE_EDGE_ALARM.LT:	// 　＜
						if (!(graphData < targetValue))
						{
							continue;
						}

						if (iCounter == 0)
						{
							trgGraphIndexs.Add(iCounter);
							continue;
						}

						double beforData3 = trGraphData.PlotData[iCounter - 1];
						if (beforData3 < targetValue)
						{
							continue;
						}

						trgGraphIndexs.Add(iCounter);

						break;
					case Define.OPERATOR_TYPE_EDGE_ALARM.LE:	// 　≦
						if (!(graphData < targetValue) && ! CompareDoubleValue(graphData, targetValue))
						{
							continue;
						}

						if (iCounter == 0)
						{
							trgGraphIndexs.Add(iCounter);
							continue;
						}

						double beforData4 = trGraphData.PlotData[iCounter - 1];
						if (beforData4 < targetValue || CompareDoubleValue(beforData4, targetValue))
						{
							continue;
						}

						trgGraphIndexs.Add(iCounter);

						break;
					case Define.OPERATOR_TYPE_EDGE_ALARM.GT:	// 　＞
						if (!(graphData > targetValue))
						{
							continue;
						}

						if (iCounter == 0)
						{
							trgGraphIndexs.Add(iCounter);
							continue;
						}

						double beforData5 = trGraphData.PlotData[iCounter - 1];
						if (beforData5 > targetValue)
						{
							continue;
						}
						trgGraphIndexs.Add(iCounter);

						break;
					case Define.OPERATOR_TYPE_EDGE_ALARM.GE:	// 　≧
						if (!(graphData > targetValue) && ! CompareDoubleValue(graphData, targetValue))
						{
							continue;
						}

						if (iCounter == 0)
						{
							trgGraphIndexs.Add(iCounter);
							continue;
						}

						double beforData6 = trGraphData.PlotData[iCounter - 1];
						if (beforData6 > targetValue || CompareDoubleValue(beforData6, targetValue))
						{
							continue;
						}

						trgGraphIndexs.Add(iCounter);

						break;
					case Define.OPERATOR_TYPE_EDGE_ALARM.RE:
						if (iCounter == 0)
						{
							continue;
						}

						// A rising edge is an exact step from 0 to 1; steps between other values,
						// such as 0 to 2, are not counted.
						if (graphData == 1 && trGraphData.PlotData[iCounter - 1] == 0)
						{
							trgGraphIndexs.Add(iCounter);
						}
						break;
					case Define.OPERATOR_TYPE_EDGE_ALARM.FE:
						if(iCounter == 0)
						{
							continue;
						}
						// A falling edge is the mirror case, an exact step from 1 to 0.
						if (graphData == 0 && trGraphData.PlotData[iCounter - 1] == 1)
						{
							trgGraphIndexs.Add(iCounter);
						}
						else
						{
							continue;
						}
						break;
				}
			}

			return trgGraphIndexs;
		}

		/// <summary>
		/// double値を比較
		/// (==で比較するとtrueにならないため)
		/// </summary>
		/// <param name="value1">比較値1</param>
		/// <param name="value2">比較値2</param>
		/// <returns>true:値が同じ、false:値が異なる</returns>
		public static bool CompareDoubleValue(double value1, double value2)
		{
			// Equality is judged on the default ToString text of each value under the current
			// culture, so two doubles count as equal when they print the same, even if their bits
			// differ.
			return value1.ToString().Equals(value2.ToString()) ? true : false;
		}

		/// <summary>
		/// ガードバンド参照データ種別
		/// </summary>
		/// <param name="dataType">ガードバンド参照データ種別</param>
		/// <returns>対象グラフ描画種別</returns>
		public static GuardBandDefine.EnumGraphMode GetGraphModeForBaseData(GuardBandDefine.REFERENCE_DATA dataType)
		{
			switch(dataType)
			{
				case GuardBandDefine.REFERENCE_DATA.SIMPLE_GRAPH:	// 通常グラフ
				case GuardBandDefine.REFERENCE_DATA.AVERAGE_GRAPH:	// 平均グラフ
					return GuardBandDefine.EnumGraphMode.Normal;

				case GuardBandDefine.REFERENCE_DATA.MIN_MAX_GRAPH:	// MAX・MINグラフ
					return GuardBandDefine.EnumGraphMode.MaxMin;

				// Any value outside the three members falls back to Normal.
				default:
					return GuardBandDefine.EnumGraphMode.Normal;
			}
		}
	}
}
