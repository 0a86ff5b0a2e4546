/*
 * Describes trend data read from the database server: the product is DB, the resource type is
 * "DBTrendData", and labels cover column codes 600–602. The seconds column is DATETIME, the
 * nanosecond column is ULONG, and the data column's label follows its SystemDataTypeEnum value. It
 * overrides members of AbstractFileTypeDefineTrend, as the GOT data log, data logging, SPU and
 * Talsaro trend definitions do.
 */
namespace Talsaro.App.DataManagerTypes.FileTypeDefine
{
    /// <summary>
    /// DBトレンドデータ
    /// </summary>
    public class FileTypeDefineDbTrendData : AbstractFileTypeDefineTrend
    {
        public FileTypeDefineDbTrendData()
        {
        }

        #region インタフェース
        public override LoggingProduct GetLoggingProduct()
        {
            return LoggingProduct.DB;
        }

        public override string GetCsvResourceFileType()
        {
            return BaseFileType.DBTrendData.ToString();
        }

        /// <summary>
        /// This is the same two-level lookup as the other trend definitions: dataUse chooses the
        /// column, and only for DbTrendData does dataType choose the label. For example, dataUse
        /// 0x025A (602) with dataType 0x0E (Double) gives "DOUBLE".
        /// </summary>
        public override string GetCsvDataTypeInfoColumn(ushort dataUse, ushort dataType)
        {
            string result = "";

            switch ((DataUseEnum)dataUse)
            {
                case DataUseEnum.DbTrendDateTimeSecond:
                    result = "DATETIME";
                    break;
                case DataUseEnum.DbTrendDateTimeNanosecond:
                    result = "ULONG";
                    break;
                case DataUseEnum.DbTrendData:

                    // This type list is identical to the DB event one: SByte maps to BYTE, and
                    // there is no entry for Long, Ulong or Char.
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

                        // Unlisted data types give an empty label.
                        default:
                            break;
                    }
                    break;

                // So do codes outside 600–602, such as the Talsaro trend code 106.
                default:

                    break;
            }

            return result;
        }
        #endregion
    }
}
