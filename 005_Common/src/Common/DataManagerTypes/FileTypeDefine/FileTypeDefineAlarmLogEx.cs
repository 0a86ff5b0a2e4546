/*
 * Describes GOT alarm log Ex files for CSV output. It reports GOT as the product, declines data
 * joining, names its resource type from BaseFileType and maps each alarm log Ex column code to a
 * CSV data-type label. It supplies these answers by overriding members of
 * AbstractFileTypeDefineAlarm.
 */
namespace Talsaro.App.DataManagerTypes.FileTypeDefine
{
    public class FileTypeDefineAlarmLogEx : AbstractFileTypeDefineAlarm
    {
        public FileTypeDefineAlarmLogEx()
        {
        }

        #region インタフェース
        public override LoggingProduct GetLoggingProduct()
        {
            return LoggingProduct.GOT;
        }

        /// <summary>
        /// Returns a fixed false, unlike the event logging, DB event and operation log definitions,
        /// which return true.
        /// </summary>
        public override bool CanJoinData() => false;

        public override string GetCsvResourceFileType()
        {
            // Enum ToString gives the member name, so this yields "AlarmLogEx".
            return BaseFileType.AlarmLogEx.ToString();
        }

        /// <summary>
        /// Each alarm log Ex column has one fixed type, so only dataUse decides the label. The
        /// three comment numbers, level and group are UWORD; message and status are STRING; the
        /// three times are DATETIME; the count is ULONG; the two durations are ACCUMULATETIME.
        /// </summary>
        public override string GetCsvDataTypeInfoColumn(ushort dataUse, ushort dataType)
        {
            string result = "";

            switch ((DataUseEnum)dataUse)
            {
                // リビジョン
                case DataUseEnum.GOTAlarmExtTopCommentNo:
                case DataUseEnum.GOTAlarmExtMidCommentNo:
                case DataUseEnum.GOTAlarmExtCommentNo:
                case DataUseEnum.GOTAlarmExtLevel:
                case DataUseEnum.GOTAlarmExtGroup:

                    result = "UWORD";
                    break;

                // 文字列
                case DataUseEnum.GOTAlarmExtMessage:
                case DataUseEnum.GOTAlarmExtStatus:

                    result = "STRING";
                    break;

                // 日時
                case DataUseEnum.GOTAlarmExtDate:
                case DataUseEnum.GOTAlarmExtRevertDate:
                case DataUseEnum.GOTAlarmExtConfirmDate:
                    result = "DATETIME";
                    break;

                // 回数
                case DataUseEnum.GOTAlarmExtCount:
                    result = "ULONG";
                    break;

                // 累積時間
                case DataUseEnum.GOTAlarmExtDownIncreaseTime:
                case DataUseEnum.GOTAlarmExtDownTime:
                    result = "ACCUMULATETIME";
                    break;

                // Codes outside 240–252, including those of other file kinds, leave result empty.
                default:
                    break;
            }

            return result;
        }
        #endregion
    }
}
