/*
 * Describes SPU logging data files. The product is SPU, the resource type is "LoggingData" from
 * BaseFileType.LoggingData, and column codes 500–504 get CSV labels. Index, nanosecond part and
 * sample index share ULONG, the seconds part is DATETIME, and the trend data column's label
 * follows its SystemDataTypeEnum value. It overrides members of AbstractFileTypeDefineTrend.
 */
namespace Talsaro.App.DataManagerTypes.FileTypeDefine
{
    public class FileTypeDefineSpuLoggingData : AbstractFileTypeDefineTrend
    {
        public FileTypeDefineSpuLoggingData()
        {
        }

        #region インタフェース
        public override LoggingProduct GetLoggingProduct()
        {
            return LoggingProduct.SPU;
        }

        public override string GetCsvResourceFileType()
        {
            return BaseFileType.LoggingData.ToString();
        }

        /// <summary>
        /// For example, dataUse 0x01F8 (504) with dataType 0x07 (Long) gives "LONG". The same
        /// dataType with dataUse 500 gives "ULONG", because the fixed columns ignore dataType.
        /// </summary>
        public override string GetCsvDataTypeInfoColumn(ushort dataUse, ushort dataType)
        {
            string result = "";

            switch ((DataUseEnum)dataUse)
            {
                case DataUseEnum.SpuLoggingDataIndex:
                case DataUseEnum.SpuLoggingDataNanoSecond:
                case DataUseEnum.SpuLoggingDataSampleIndex:
                    result = "ULONG";
                    break;
                case DataUseEnum.SpuLoggingDataDateTimeSecond:
                    result = "DATETIME";
                    break;
                case DataUseEnum.SpuLoggingDataTrendData:

                    // This list pairs the 64-bit integers with LONG and ULONG and includes Double,
                    // BCD and String, but has no Byte, SByte or Binary entry.
                    switch ((SystemDataTypeEnum)dataType)
                    {
                        case SystemDataTypeEnum.Bit:
                            result = "BIT";
                            break;

                        case SystemDataTypeEnum.Short:
                            result = "WORD";
                            break;
                        case SystemDataTypeEnum.Integer:
                        case SystemDataTypeEnum.Long:
                            result = "LONG";
                            break;
                        case SystemDataTypeEnum.Ushort:
                            result = "UWORD";
                            break;
                        case SystemDataTypeEnum.Uinteger:
                        case SystemDataTypeEnum.Ulong:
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
                        // Unlisted types, like codes outside 500–504, yield an empty string.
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
