/*
 * Describes event logging files from the high-speed data logger, implementing IFileTypeDefine
 * directly. It returns its own menu, dialog and file-name texts as well as the column-type labels.
 * Every column in codes 410–416 has a fixed label, so dataType never changes the result. Its text
 * values are shared with FileTypeDefineDbEventData.
 */
using Talsaro.App.DataManagerTypes.Properties;

namespace Talsaro.App.DataManagerTypes.FileTypeDefine
{
    public class FileTypeDefineEventLogging : IFileTypeDefine
    {
        public FileTypeDefineEventLogging()
        {
        }

        #region インタフェース
        public LoggingProduct GetLoggingProduct()
        {
            return LoggingProduct.HighSpeedDataLogger;
        }

        /// <summary>
        /// Returns true, so this file type allows data joining.
        /// </summary>
        public bool CanJoinData() => true;

        public string GetCsvResourceFileType()
        {
            return BaseFileType.EventLogging.ToString();
        }

        public string GetCsvDataTypeInfoColumn(ushort dataUse, ushort dataType)
        {
            string result = "";

            switch ((DataUseEnum)dataUse)
            {
                // 収集日時（秒部分）
                case DataUseEnum.HsdlEventLoggingDateTimeSecond:
                    result = "DATETIME";
                    break;
                // 収集日時（ナノ秒部分）
                case DataUseEnum.HsdlEventLoggingDateTimeNanosecond:
                // 発生イベントNo
                case DataUseEnum.HsdlEventLoggingOccurredEventNo:
                    // The nanosecond part and the event number fall through to the same ULONG
                    // label.
                    result = "ULONG";
                    break;
                // ステータス
                case DataUseEnum.HsdlEventLoggingStatus:
                    result = "UWORD";
                    break;
                // イベントログ名
                case DataUseEnum.HsdlEventLoggingName:
                // コメント
                case DataUseEnum.HsdlEventLoggingComment:
                // モニタリングデータ
                case DataUseEnum.HsdlEventLoggingMonitoringData:
                    // Name, comment and monitoring data are all labelled STRING, monitoring data
                    // included.
                    result = "STRING";
                    break;
                // Any other code, such as data logging's 404, returns an empty string.
                default:

                    break;
            }

            return result;
        }

        /// <summary>
        /// メニューのタイトルを取得
        /// </summary>
        /// <returns></returns>
        public string GetMenuTitle()
        {
            return Resources.LIST_DATA_VIEW_MENU_EVENTLOG;
        }

        /// <summary>
        /// ダイアログのタイトルを取得
        /// </summary>
        /// <returns></returns>
        public string GetDialogTitle()
        {
            // A format with two placeholders, returned as is.
            return "Event Log Viewer - {0}({1})";
        }

        /// <summary>
        /// 出力ファイル名を取得
        /// </summary>
        /// <returns></returns>
        public string GetOutPutFileName()
        {
            return "EventLog-{0}-{1}";
        }

        public string GetCsvFileInfoType()
        {
            // The same info type string as the DB event data definition returns.
            return "TALSARO_EVENTLOG";
        }

        public string GetCsvResourceTypeColumn()
        {
            return "EventLogName";
        }
        #endregion
    }
}
