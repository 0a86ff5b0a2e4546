/*
 * Describes data logging files from the high-speed data logger. It reports that product, uses
 * "DataLogging" as the resource type and maps column codes 400–404 to CSV data-type labels. A
 * timestamp arrives as a DATETIME seconds column plus a separate ULONG nanosecond column. The
 * trend data column takes its label from its SystemDataTypeEnum value. It overrides members of
 * AbstractFileTypeDefineTrend.
 */
using System;

namespace Talsaro.App.DataManagerTypes.FileTypeDefine
{
    public class FileTypeDefineDataLogging : AbstractFileTypeDefineTrend
    {
        public FileTypeDefineDataLogging()
        {
        }

        #region インタフェース
        public override LoggingProduct GetLoggingProduct()
        {
            return LoggingProduct.HighSpeedDataLogger;
        }

        public override string GetCsvResourceFileType()
        {
            return BaseFileType.DataLogging.ToString();
        }

        /// <summary>
        /// The result depends on dataType only for HsdlDataLoggingTrendData; the other four codes
        /// have fixed labels, so any dataType gives the same answer for them. Unmatched input
        /// returns an empty string rather than throwing.
        /// </summary>
        public override string GetCsvDataTypeInfoColumn(ushort dataUse, ushort dataType)
        {
            string result = "";

            switch ((DataUseEnum)dataUse)
            {
                // 収集日時（秒部分）
                case DataUseEnum.HsdlDataLoggingDateTimeSecond:
                    result = "DATETIME";
                    break;
                // 収集日時（ナノ秒部分）
                case DataUseEnum.HsdlDataLoggingDateTimeNanosecond:
                    result = "ULONG";
                    break;
                // インデックス
                case DataUseEnum.HsdlDataLoggingIndex:
                    result = "ULONG";
                    break;
                // トリガー発生フラグ
                case DataUseEnum.HsdlDataLoggingTriggerOccurredFlag:
                    // The trigger flag is labelled as text, not as a BIT or numeric column.
                    result = "STRING";
                    break;
                // トレンドデータ
                case DataUseEnum.HsdlDataLoggingTrendData:

                    // For example, dataUse 404 with dataType 0x13 gives "BCD16". This list covers
                    // Byte, Double, BCD, String and Binary, which the GOT data log list lacks, but
                    // has no SByte, Long, Ulong or Char entry.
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

                        // An unlisted type such as Long or Char leaves the label empty.
                        default:
                            break;
                    }
                    break;
                default:

                    break;
            }

            return result;
        }
        #endregion
    }
}
