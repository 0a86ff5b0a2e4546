/*
 * Describes Talsaro trend data files: the product is Talsaro, the resource type is "TrendData",
 * and column codes 100–106 get CSV labels. The four common columns have fixed labels, while lot
 * number, lot type and trend data take their label from dataType. Its type list is the widest of
 * the trend definitions. It overrides members of AbstractFileTypeDefineTrend.
 */
namespace Talsaro.App.DataManagerTypes.FileTypeDefine
{
    public class FileTypeDefineTrendData : AbstractFileTypeDefineTrend
    {
        public FileTypeDefineTrendData()
        {
        }

        #region インタフェース
        public override LoggingProduct GetLoggingProduct()
        {
            return LoggingProduct.Talsaro;
        }

        public override string GetCsvResourceFileType()
        {
            return BaseFileType.TrendData.ToString();
        }

        /// <summary>
        /// dataUse 107 (TalsaroLinkDataInfo) is not handled here and returns an empty string, as do
        /// the alarm codes 120–130.
        /// </summary>
        public override string GetCsvDataTypeInfoColumn(ushort dataUse, ushort dataType)
        {
            string result = "";

            switch ((DataUseEnum)dataUse)
            {
                // 第1~4項目
                case DataUseEnum.TalsaroTrendCollectTimeSecond:
                    // The collection time is split: seconds as DATETIME, and the millisecond part
                    // as a separate UWORD column.
                    result = "DATETIME";
                    break;
                case DataUseEnum.TalsaroTrendCollectTimeMillisecond:
                    result = "UWORD";
                    break;
                case DataUseEnum.TalsaroTrendSequenceNo:
                    result = "ULONG";
                    break;
                // The error code is labelled signed LONG, while the sequence number is unsigned
                // ULONG.
                case DataUseEnum.TalsaroTrendErrorCode:
                    result = "LONG";
                    break;

                // 各属性項目
                case DataUseEnum.TalsaroTrendLotNo:
                // These three columns share one dataType switch, so a lot number with dataType
                // 0x05 gets "WORD" just as a trend value would.
                case DataUseEnum.TalsaroTrendLotType:
                case DataUseEnum.TalsaroTrendData:

                    switch ((SystemDataTypeEnum)dataType)
                    {
                        case SystemDataTypeEnum.SByte:
                            result = "BYTE";
                            break;
                        case SystemDataTypeEnum.Short:
                            result = "WORD";
                            break;
                        case SystemDataTypeEnum.Integer:
                        case SystemDataTypeEnum.Long:
                            result = "LONG";
                            break;
                        case SystemDataTypeEnum.Byte:
                            result = "UBYTE";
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
                        case SystemDataTypeEnum.String:
                            result = "STRING";
                            break;
                        case SystemDataTypeEnum.Bit:
                            result = "BIT";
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
                        case SystemDataTypeEnum.Binary:
                            result = "BINARY";
                            break;
                        // Char (0x10) is the only SystemDataTypeEnum member without an entry here,
                        // so it gives an empty label.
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
