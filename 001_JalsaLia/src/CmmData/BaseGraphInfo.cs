/*
 * Stores one base graph: its display settings, start trigger, main series, max and min series and
 * history series. It converts the graph to and from XML. XmlSerializer persists each GraphData
 * only as its PlotStr text, so PlotData and PlotNum must be rebuilt after reading.
 * LoadFromXMLString does this through LoadBaseGraphPlotData and DecodePlotData. ReadBandFile
 * decodes only the main series, by its own base64 and DeflateComp path, and then smooths it when
 * Average is above 1. Failures are logged through LogWriter and reach callers as null.
 */
using Talsaro.Utility.Log;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace Talsaro.App.Common
{
    /// <summary>
    /// ベースグラフ情報
    /// </summary>
    [Serializable, XmlRoot("base_graph")]
    public class BaseGraphInfo
    {
        /// <summary>
        /// グループid
        /// </summary>
        [XmlElement("group_id")]
        public int GroupId { get; set; }
        /// <summary>
        /// グループ名
        /// </summary>
        [XmlElement("group_name")]
        public string GroupName { get; set; }
        /// <summary>
        /// プロジェクト名
        /// </summary>
        [XmlElement("project_name")]
        public string ProjectName { get; set; }
        /// <summary>
        /// ドライバコメント
        /// </summary>
        [XmlElement("driver_comment")]
        public string DriverComment { get; set; }
        /// <summary>
        /// サイクル項目/日付である意味はないが要求がいいので無理やりいれ済み
        /// </summary>
        [XmlElement("cycle")]
        public int Cycle { get; set; }
        /// <summary>
        /// 信号名
        /// </summary>
        [XmlElement("signal_name")]
        public string SignalName { get; set; }
        /// <summary>
        /// データタイプ
        /// </summary>
        [XmlElement("signal_data_type")]
        public int DataType { get; set; }
        /// <summary>
        /// コメント
        /// </summary>
        [XmlElement("comment")]
        public string Comment { get; set; }
        /// <summary>
        /// 縦軸範囲最小値
        /// </summary>
        [XmlElement("normal_range_min")]
        public double RangeMin { get; set; }
        /// <summary>
        /// 縦軸範囲最大値
        /// </summary>
        [XmlElement("normal_range_max")]
        public double RangeMax { get; set; }
        /// <summary>
        /// ベースグラフカラー
        /// </summary>
        [XmlElement("base_graph_color")]
        public int BaseColorNum { get; set; }
        /// <summary>
        /// ベースグラフのプロットスタイル
        /// </summary>
        [XmlElement("base_graph_style")]
        public int BaseGraphStyle { get; set; }
        /// <summary>
        /// 下限閾値
        /// </summary>
        [XmlElement("lower_limit")]
        public double LowerLimit { get; set; }
        /// <summary>
        /// スタートトリガー
        /// </summary>
        [XmlElement("start_trigger")]
        public StartTriggerData StartTrigger { get; set; } = new StartTriggerData();
        /// <summary>
        /// BASEの値
        /// </summary>
        [XmlElement("base_data")]
        public int BaseData { get; set; } = 1;
        /// <summary>
        /// データ平均化区間
        /// </summary>
        [XmlElement("moving_average")]
        public int Average { get; set; } = 1;
        /// <summary>
        /// 許容度レベル
        /// </summary>
        [XmlElement("tolerrance_level")]
        public int TolerranceLevel { get; set; } = 1;
        /// <summary>
        /// 上限閾値
        /// </summary>
        [XmlElement("upper_limit")]
        public double UpperLimit { get; set; } = 1;
        /// <summary>
        /// グラフデータ   
        /// </summary>
        [XmlElement("graph_data")]
        public GraphData GraphData { get; set; } = new GraphData();
        /// <summary>
        /// マルチグラフ
        /// </summary>
        [XmlElement("multi_graph")]
        public MultiGraph MultiGraph { get; set; } = new MultiGraph();
        /// <summary>
        /// 比較用参考グラフ
        /// </summary>
        [XmlElement("reference_info")]
        public ReferenceInfo ReferenceInfo { get; set; } = new ReferenceInfo();

        /// <summary>
        /// クローン作成
        /// </summary>
        /// <returns></returns>
        public BaseGraphInfo Clone()
        {
            // Builds a copy whose plot lists are new List instances, so later edits to one
            // object's points never reach the other. The nested objects are the clone's own
            // defaults, filled field by field. The main series is copied without a null check, so
            // GraphData.PlotData must be set first; it is set once LoadBaseGraphPlotData or
            // ReadBandFile has run.
            BaseGraphInfo info = new BaseGraphInfo
            {
                Average = Average,
                BaseColorNum = BaseColorNum,
                BaseGraphStyle = BaseGraphStyle,
                Comment = Comment,
                Cycle = Cycle,
                DataType = DataType,
                GroupId = GroupId,
                GroupName = GroupName,
                ProjectName = ProjectName,
                DriverComment = DriverComment,
                LowerLimit = LowerLimit,
                RangeMax = RangeMax,
                RangeMin = RangeMin,
                SignalName = SignalName,
                TolerranceLevel = TolerranceLevel,
                UpperLimit = UpperLimit
            };
            info.GraphData.PlotData = new List<double>();
            foreach (var plot in this.GraphData.PlotData)
            {
                info.GraphData.PlotData.Add(plot);
            }
            // PlotNum is recomputed from the copied list rather than copied. PlotStr is carried
            // over, so serializing the clone writes the same encoded series.
            info.GraphData.PlotNum = info.GraphData.PlotData.Count;
            info.GraphData.PlotStr = this.GraphData.PlotStr;

            info.StartTrigger.Signal = this.StartTrigger.Signal;
            info.StartTrigger.Cond = this.StartTrigger.Cond;
            info.StartTrigger.Val = this.StartTrigger.Val;

            info.BaseData = this.BaseData;

            // The max and min series are copied only when their lists exist. Otherwise the clone
            // keeps default GraphData objects with null PlotData and null PlotStr.
            if (this.MultiGraph.MaxGraph.PlotData != null)
            {
                info.MultiGraph.MaxGraph.PlotData = new List<double>();
                foreach (var plot in this.MultiGraph.MaxGraph.PlotData)
                {
                    info.MultiGraph.MaxGraph.PlotData.Add(plot);
                }
                info.MultiGraph.MaxGraph.PlotNum = info.MultiGraph.MaxGraph.PlotData.Count;
                info.MultiGraph.MaxGraph.PlotStr = this.MultiGraph.MaxGraph.PlotStr;
            }

            if (this.MultiGraph.MinGraph.PlotData != null)
            {
                info.MultiGraph.MinGraph.PlotData = new List<double>();
                foreach (var plot in this.MultiGraph.MinGraph.PlotData)
                {
                    info.MultiGraph.MinGraph.PlotData.Add(plot);
                }
                info.MultiGraph.MinGraph.PlotNum = info.MultiGraph.MinGraph.PlotData.Count;
                info.MultiGraph.MinGraph.PlotStr = this.MultiGraph.MinGraph.PlotStr;
            }

            // Each history graph becomes a new GraphData appended to the clone's empty list. An
            // entry with null PlotData counts as empty and gets PlotNum 0, but its PlotStr is
            // still kept.
            if (this.ReferenceInfo.HistGraph.Count > 0)
            {
                foreach (var hist in this.ReferenceInfo.HistGraph)
                {
                    GraphData gd = new GraphData
                    {
                        PlotData = new List<double>()
                    };
                    foreach (var plot in hist.PlotData ?? new List<double>())
                    {
                        gd.PlotData.Add(plot);
                    }
                    gd.PlotNum = gd.PlotData.Count;
                    gd.PlotStr = hist.PlotStr;

                    info.ReferenceInfo.HistGraph.Add(gd);
                }
            }
            return info;
        }
        /// <summary>
        /// xml文字列へ変換
        /// </summary>
        /// <param name="isCompress"></param>
        /// <returns></returns>
        public string ToXMLString(bool isCompress)
        {
            // StringWriterUTF8 makes the XML declaration say utf-8 instead of the UTF-16 that a
            // plain StringWriter reports. PlotData and PlotNum are XmlIgnore, so only each PlotStr
            // reaches the output, and PlotStr must already hold the series to be saved.
            using (var writer = new StringWriterUTF8())
            {
                var serializer = new XmlSerializer(typeof(BaseGraphInfo));
                serializer.Serialize(writer, this);
                // With isCompress, the whole XML text is passed through
                // GuardBandDefine.CompressString. That form cannot be read back by
                // LoadFromXMLString, which parses plain XML.
                if (isCompress)
                {
                    return GuardBandDefine.CompressString(writer.ToString(), 1);
                }
                else
                {
                    return writer.ToString();
                }
            }
        }
        /// <summary>
        /// xml文字列からの復元
        /// </summary>
        /// <param name="xmlText"></param>
        /// <returns></returns>
        public static BaseGraphInfo LoadFromXMLString(string xmlText)
        {
            // Deserializes plain XML, then fills PlotData and PlotNum from the PlotStr texts,
            // which the serializer leaves as the only stored form. Malformed XML or any other
            // exception is logged with its stack trace and returns null.
            try
            {
                using (var reader = new StringReader(xmlText))
                {
                    var serializer = new XmlSerializer(typeof(BaseGraphInfo));
                    var info = serializer.Deserialize(reader) as BaseGraphInfo;
                    LoadBaseGraphPlotData(info);
                    return info;
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message);
                LogWriter.Error(e.StackTrace);
                return null;
            }
        }
        /// <summary>
        /// Rebuilds the in-memory series of a deserialized object. The main series is always
        /// decoded. The max and min series are decoded only when both strings are non-empty, so if
        /// just one is present, neither is decoded. History entries with an empty PlotStr keep
        /// their current PlotData.
        /// </summary>
        public static void LoadBaseGraphPlotData(BaseGraphInfo info)
        {
            try
            {
                info.GraphData.PlotData = DecodePlotData(info.GraphData.PlotStr);
                info.GraphData.PlotNum = info.GraphData.PlotData.Count;
                if (!string.IsNullOrEmpty(info.MultiGraph.MaxGraph.PlotStr) && !string.IsNullOrEmpty(info.MultiGraph.MinGraph.PlotStr))
                {
                    info.MultiGraph.MaxGraph.PlotData = DecodePlotData(info.MultiGraph.MaxGraph.PlotStr);
                    info.MultiGraph.MaxGraph.PlotNum = info.MultiGraph.MaxGraph.PlotData.Count;
                    info.MultiGraph.MinGraph.PlotData = DecodePlotData(info.MultiGraph.MinGraph.PlotStr);
                    info.MultiGraph.MinGraph.PlotNum = info.MultiGraph.MinGraph.PlotData.Count;
                }
                for (int i = 0; i < info.ReferenceInfo.HistGraph.Count; i++)
                {
                    if (!string.IsNullOrEmpty(info.ReferenceInfo.HistGraph[i].PlotStr))
                    {
                        info.ReferenceInfo.HistGraph[i].PlotData = DecodePlotData(info.ReferenceInfo.HistGraph[i].PlotStr);
                        info.ReferenceInfo.HistGraph[i].PlotNum = info.ReferenceInfo.HistGraph[i].PlotData.Count;
                    }
                }
            }
            catch
            {
                // On any decoding failure, the main, max and min series become empty lists with
                // count 0. History entries decoded before the failure keep their values, and later
                // ones stay undecoded.
                info.GraphData.PlotData = new List<double>();
                info.GraphData.PlotNum = 0;
                info.MultiGraph.MaxGraph.PlotData = new List<double>();
                info.MultiGraph.MaxGraph.PlotNum = 0;
                info.MultiGraph.MinGraph.PlotData = new List<double>();
                info.MultiGraph.MinGraph.PlotNum = 0;
            }
        }
        public static List<double> DecodePlotData(string plotStr)
        {
            string text = GuardBandDefine.DecompressString(plotStr, 0);
            string[] datas = text.Split('\n');
            List<double> ret = new List<double>();
            for (int i = 0; i < datas.Length; i++)
            {
                if (!string.IsNullOrEmpty(datas[i]))
                {
                    string[] item = FileUtil.SplitCsvString(datas[i], FileUtil.DEFAULT_ENCODING);
                    ret.Add(Convert.ToDouble(item[1]));
                }
            }
            return ret;
        }
        /// <summary>
        /// XmlSerializer takes this Encoding value for the encoding attribute of the XML
        /// declaration it writes.
        /// </summary>
        private class StringWriterUTF8 : System.IO.StringWriter
        {
            public override System.Text.Encoding Encoding => System.Text.Encoding.UTF8;
        }
        /// <summary>
        /// 帯ファイルを読み出しBaseGraphInfoに変換
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static BaseGraphInfo ReadBandFile(string path)
        {
            // A missing file returns null at once. Only the main series is decoded here;
            // MultiGraph and ReferenceInfo keep whatever was deserialized, with their PlotData
            // unset.
            if (!File.Exists(path))
            {
                return null;
            }
            var ret = default(BaseGraphInfo);
            try
            {
                try
                {
                    //繰り返しログ書き出し防止のため一度読みだしてみる
                    var serializer = new XmlSerializer(typeof(BaseGraphInfo));
                    // FileShare.Read lets other readers open the file during this read but keeps
                    // writers out until the stream closes.
                    using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    using (var sr = new StreamReader(fs))
                    {
                        ret = serializer.Deserialize(sr) as BaseGraphInfo;
                    }
                }
                catch
                {
                }
                if (ret == null)
                {
                    return ret;
                }
                var plotData = string.Empty;
                //gzipを解凍
                byte[] data = Convert.FromBase64String(ret.GraphData.PlotStr);
                // PlotStr is base64-decoded, decompressed by DeflateComp.Decompress and read with
                // the encoding from AsciiCharsUtil.GetSjisEncoding. A null or non-base64 PlotStr
                // throws, and the outer catch logs it.
                using (var msDecomp = DeflateComp.Decompress(data))
                using (var sr2 = new StreamReader(msDecomp, AsciiCharsUtil.GetSjisEncoding()))
                {
                    // Rewinds the stream so reading starts at its first byte wherever Decompress
                    // left the position.
                    msDecomp.Seek(0, SeekOrigin.Begin);
                    while (sr2.Peek() >= 0)
                    {
                        // Every line is re-terminated with CRLF. The trailing break is trimmed and
                        // CRLF turned into LF before splitting, so source files with LF or CRLF
                        // endings give the same rows.
                        plotData += sr2.ReadLine() + "\r\n"; //改行文字を追加
                    }
                }
                //改行ごとに分割
                string[] datas = plotData.TrimEnd().Replace("\r\n", "\n").Split('\n');
                ret.GraphData.PlotData = new List<double>();
                for (int i = 0; i < datas.Length; i++)
                {
                    if (!string.IsNullOrEmpty(datas[i]))
                    {
                        string[] item = FileUtil.SplitCsvString(datas[i], FileUtil.DEFAULT_ENCODING);
                        ret.GraphData.PlotData.Add(Convert.ToDouble(item[1])); //union_timeは省く
                    }
                }
                ret.GraphData.PlotNum = ret.GraphData.PlotData.Count;
                //平均化
                if (ret.Average > 1)
                {
                    // Averaging reads from a snapshot of the raw values. Each result therefore
                    // comes from the unsmoothed list passed to GuardBandDefine.CalcAverageValue,
                    // never from points already replaced in this loop. An Average of 1, the
                    // default, or less leaves the data raw.
                    List<double> orgPlotData = new List<double>(ret.GraphData.PlotData);
                    for (int i = 0; i < ret.GraphData.PlotNum; i++)
                    {
                        ret.GraphData.PlotData[i] = GuardBandDefine.CalcAverageValue(orgPlotData, i, ret.Average);
                    }
                }
                //あとは終了
                return ret;
            }
            catch (Exception e)
            {
                // Failures after the first read, such as bad base64, decompression errors or
                // unparsable rows, are logged and returned as null.
                LogWriter.Error(e.Message);
                LogWriter.Error(e.StackTrace);
                return null;
            }
        }
    }
    /// <summary>
    /// GraphData
    /// </summary>
    public class GraphData
    {
        /// <summary>
        /// 有効プロット数
        /// </summary>
        [XmlIgnore]
        public int PlotNum { get; set; }
        /// <summary>
        /// Not serialized. LoadBaseGraphPlotData, ReadBandFile or Clone fills this list from
        /// PlotStr, which is written as the plot_data attribute.
        /// </summary>
        [XmlIgnore]
        public List<double> PlotData { get; set; }
        /// <summary>
        /// シリアライズ用
        /// </summary>
        [XmlAttribute("plot_data")]
        public string PlotStr { get; set; }
    }
    /// <summary>
    /// Trigger fields are written as XML attributes and start as empty strings rather than null.
    /// </summary>
    public class StartTriggerData
    {
        [XmlAttribute("signal")]
        public string Signal { get; set; } = string.Empty;
        [XmlAttribute("cond")]
        public string Cond { get; set; } = string.Empty;
        [XmlAttribute("val")]
        public string Val { get; set; } = string.Empty;
    }
    /// <summary>
    /// Both series start as empty GraphData objects. This lets Clone and LoadBaseGraphPlotData
    /// reach their PlotData and PlotStr without checking the containers for null.
    /// </summary>
    public class MultiGraph
    {
        [XmlElement("max_graph")]
        public GraphData MaxGraph { get; set; } = new GraphData();
        [XmlElement("min_graph")]
        public GraphData MinGraph { get; set; } = new GraphData();
    }
    /// <summary>
    /// Starts as an empty list, so a file without hist_graph elements deserializes to zero history
    /// entries instead of null.
    /// </summary>
    public class ReferenceInfo
    {
        [XmlElement("hist_graph")]
        public List<GraphData> HistGraph { get; set; } = new List<GraphData>();
    }
}
