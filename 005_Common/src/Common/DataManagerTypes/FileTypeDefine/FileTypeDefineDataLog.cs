/*
 * Describes GOT data log files: the product is GOT and the resource type is "DataLog". Column
 * codes 200–202 map to CSV data-type labels, with the trend data column labelled by its
 * SystemDataTypeEnum value. It overrides members of AbstractFileTypeDefineTrend.
 */
namespace Talsaro.App.DataManagerTypes.FileTypeDefine
{
    public class FileTypeDefineDataLog : AbstractFileTypeDefineTrend
    {
        public FileTypeDefineDataLog()
        {
        }

        #region インタフェース
        public override LoggingProduct GetLoggingProduct()
        {
            return LoggingProduct.GOT;
        }

        public override string GetCsvResourceFileType()
        {
            return BaseFileType.DataLog.ToString();
        }

        /// <summary>
        /// A two-level lookup: dataUse picks the column, and only for GOTDataTrendData does
        /// dataType decide the label. For example, dataUse 202 with dataType 0x0A (Uinteger) gives
        /// "ULONG".
        /// </summary>
        public override string GetCsvDataTypeInfoColumn(ushort dataUse, ushort dataType)
        {
            string result = "";

            switch ((DataUseEnum)dataUse)
            {
                case DataUseEnum.GOTDataCollectTimeSecond:
                    result = "DATETIME";
                    break;
                case DataUseEnum.GOTDataLogEnabledFlug:
                    result = "UBYTE";
                    break;
                case DataUseEnum.GOTDataTrendData:

                    switch ((SystemDataTypeEnum)dataType)
                    {
                        case SystemDataTypeEnum.Bit:
                            result = "BIT";
                            break;
                        case SystemDataTypeEnum.Short:
                            result = "WORD";
                            break;
                        // The 32- and 64-bit signed types share LONG, just as the unsigned pair
                        // below shares ULONG.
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

                        // Types not listed here, such as Double, String or Bcd16, give an empty
                        // label for the trend column.
                        default:
                            break;
                    }
                    break;

                // Unknown column codes also return the empty string.
                default:

                    break;
            }

            return result;
        }
        #endregion
    }
}
