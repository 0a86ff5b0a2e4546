/*
 * Describes alarm logs produced by GOT: the logging product is GOT, joining is disabled, the CSV
 * resource file type is the AlarmLog enum name, and each first-row CSV column gets a type word
 * from its data use. The menu title is inherited from the alarm base.
 */
namespace Talsaro.App.DataManagerTypes.FileTypeDefine
{
    /// <summary>
    /// GOT発アラームログ
    /// </summary>
    public class FileTypeDefineAlarmLog : AbstractFileTypeDefineAlarm
    {
        public FileTypeDefineAlarmLog()
        {
        }

        /// <summary>
        /// ロギング元製品(CSVメッセージ配列使用時に必須)
        /// </summary>
        /// <returns></returns>
        public override LoggingProduct GetLoggingProduct()
        {
            return LoggingProduct.GOT;
        }

        /// <summary>
        /// 結合可能フラグ
        /// </summary>
        /// <returns></returns>
        public override bool CanJoinData()
        {
            // Returns false explicitly, the same value as the base default.
            return false;
        }

        /// <summary>
        /// FileTypeの文字列(CSVメッセージ配列使用時に必須)
        /// </summary>
        /// <returns></returns>
        public override string GetCsvResourceFileType()
        {
            // Enum ToString gives the member name of BaseFileType.AlarmLog.
            return BaseFileType.AlarmLog.ToString();
        }

        /// <summary>
        /// CSV一行目のデータ型用文字列
        /// </summary>
        /// <param name="dataUse"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public override string GetCsvDataTypeInfoColumn(ushort dataUse, ushort dataType)
        {
            // Only dataUse decides the word, and dataType is unused; a data use not listed gives
            // an empty string. GOTAlarmIncreaseTime is the only use mapped to ACCUMULATETIME.
            string dataTypeColumnStr = "";
            switch ((DataUseEnum)dataUse)
            {
                case DataUseEnum.GOTAlarmedDate:
                case DataUseEnum.GOTAlarmRevertDate:
                case DataUseEnum.GOTAlarmConfirmDate:
                    dataTypeColumnStr = "DATETIME";
                    break;
                case DataUseEnum.GOTAlarmMessage:
                    dataTypeColumnStr = "STRING";
                    break;
                case DataUseEnum.GOTAlarmIncreaseTime:
                    dataTypeColumnStr = "ACCUMULATETIME";
                    break;
                case DataUseEnum.GOTAlamedCount:
                    dataTypeColumnStr = "ULONG";
                    break;
            }
            return dataTypeColumnStr;
        }
    }
}
