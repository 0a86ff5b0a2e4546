/*
 * Describes event data read from the database server, implementing IFileTypeDefine directly.
 * Besides the column-type mapping, it therefore supplies its own menu title, dialog title, output
 * file name pattern and CSV header strings. These texts match those of FileTypeDefineEventLogging;
 * what differs is the product (DB), the resource type "DBEventData" and the column codes 610–612.
 * GetCsvDataTypeInfoColumn reads dataType only for the event data column.
 */
using Talsaro.App.DataManagerTypes.Properties;
using System;

namespace Talsaro.App.DataManagerTypes.FileTypeDefine
{
    public class FileTypeDefineDbEventData : IFileTypeDefine
    {
        public FileTypeDefineDbEventData()
        {
        }

        #region インタフェース
        public LoggingProduct GetLoggingProduct()
        {
            return LoggingProduct.DB;
        }

        public string GetCsvResourceFileType()
        {
            return BaseFileType.DBEventData.ToString();
        }

        /// <summary>
        /// データ結合するか取得
        /// </summary>
        /// <returns></returns>
        public bool CanJoinData() => true;

        /// <summary>
        /// Seconds map to DATETIME and nanoseconds to ULONG whatever dataType is. For DbEventData
        /// the label follows the data type: dataType 0x04 (SByte) gives "BYTE" and 0x15 gives
        /// "BINARY".
        /// </summary>
        public string GetCsvDataTypeInfoColumn(ushort dataUse, ushort dataType)
        {
            string result = "";

            switch ((DataUseEnum)dataUse)
            {
                case DataUseEnum.DbEventDateTimeSecond:
                    result = "DATETIME";
                    break;
                case DataUseEnum.DbEventDateTimeNanosecond:
                    result = "ULONG";
                    break;
                case DataUseEnum.DbEventData:

                    switch ((SystemDataTypeEnum)dataType)
                    {
                        case SystemDataTypeEnum.Bit:
                            result = "BIT";
                            break;
                        case SystemDataTypeEnum.Short:
                            result = "WORD";
                            break;
                        case SystemDataTypeEnum.Integer:
                            result = "LONG";
                            break;
                        case SystemDataTypeEnum.SByte:
                            result = "BYTE";
                            break;
                        case SystemDataTypeEnum.Byte:
                            result = "UBYTE";
                            break;
                        case SystemDataTypeEnum.Ushort:
                            result = "UWORD";
                            break;
                        case SystemDataTypeEnum.Uinteger:
                            result = "ULONG";
                            break;
                        case SystemDataTypeEnum.Single:
                            result = "FLOAT";
                            break;
                        case SystemDataTypeEnum.Double:
                            result = "DOUBLE";
                            break;
                        case SystemDataTypeEnum.Bcd16:
                            result = "BCD16";
                            break;
                        case SystemDataTypeEnum.Bcd32:
                            result = "BCD32";
                            break;
                        case SystemDataTypeEnum.String:
                            result = "STRING";
                            break;
                        case SystemDataTypeEnum.Binary:
                            result = "BINARY";
                            break;
                        // Long, Ulong and Char have no entry, so they leave result empty, as does
                        // any code outside 610–612.
                        default:
                            break;
                    }
                    break;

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
            // Reuses the event log menu string from the resources, the same one
            // FileTypeDefineEventLogging returns.
            return Resources.LIST_DATA_VIEW_MENU_EVENTLOG;
        }

        /// <summary>
        /// ダイアログのタイトルを取得
        /// </summary>
        /// <returns></returns>
        public string GetDialogTitle()
        {
            // Returned unformatted, with the two composite-format placeholders {0} and {1} still
            // in it.
            return "Event Log Viewer - {0}({1})";
        }

        /// <summary>
        /// 出力ファイル名を取得
        /// </summary>
        /// <returns></returns>
        public string GetOutPutFileName()
        {
            // Also a two-placeholder pattern, and it carries no extension.
            return "EventLog-{0}-{1}";
        }

        public string GetCsvFileInfoType()
        {
            // This is the same file-info type string the high-speed logger event logging
            // definition returns, so both sources share one identifier in that column.
            return "TALSARO_EVENTLOG";
        }

        public string GetCsvResourceTypeColumn()
        {
            // Fixed header text for the resource type name column.
            return "EventLogName";
        }
        #endregion
    }
}
