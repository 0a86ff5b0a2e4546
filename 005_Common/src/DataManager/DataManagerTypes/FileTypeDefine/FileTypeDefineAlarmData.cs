/*
 * Describes alarm data recorded by Talsaro itself by overriding the alarm defaults: the logging
 * product is Talsaro, the data may be joined, the CSV resource file type is the AlarmData enum
 * name, and the menu shows the alarm event log title. For the first CSV row, each column gets a
 * type word chosen from the column's data use.
 */
namespace Talsaro.App.DataManagerTypes.FileTypeDefine
{
    /// <summary>
    /// Talsaro発アラームデータ
    /// </summary>
    public class FileTypeDefineAlarmData : AbstractFileTypeDefineAlarm
    {
        public FileTypeDefineAlarmData()
        {
        }
        /// <summary>
        /// ロギング元製品(CSVメッセージ配列使用時に必須)
        /// </summary>
        /// <returns></returns>
        public override LoggingProduct GetLoggingProduct()
        {
            return LoggingProduct.Talsaro;
        }

        /// <summary>
        /// 結合可能フラグ
        /// </summary>
        /// <returns></returns>
        public override bool CanJoinData()
        {
            // Unlike the GOT alarm log, this alarm data may be joined.
            return true;
        }

        /// <summary>
        /// FileTypeの文字列(CSVメッセージ配列使用時に必須)
        /// </summary>
        /// <returns></returns>
        public override string GetCsvResourceFileType()
        {
            // Enum ToString yields the member name, so this text follows the name of
            // BaseFileType.AlarmData.
            return BaseFileType.AlarmData.ToString();
        }

        /// <summary>
        /// CSV一行目のデータ型用文字列
        /// </summary>
        /// <param name="dataUse"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public override string GetCsvDataTypeInfoColumn(ushort dataUse, ushort dataType)
        {
            // The dataType argument is ignored; the word comes only from dataUse, and any data use
            // not listed keeps the empty string. For example, TalsaroAlarmDetectTimeSecond gives
            // DATETIME, while its companion TalsaroAlarmDetectTimeMillisecond gives UWORD.
            string dataTypeColumnStr = "";
            switch ((DataUseEnum)dataUse)
            {
                // ULONG
                case DataUseEnum.TalsaroAlarmId:
                case DataUseEnum.TalsaroAlarmGroupId:
                    dataTypeColumnStr = "ULONG";
                    break;
                // STRING
                case DataUseEnum.TalsaroAlarmFlug:
                case DataUseEnum.TalsaroAlarmMessage:
                case DataUseEnum.TalsaroAlarmGroupName:
                    dataTypeColumnStr = "STRING";
                    break;
                // DATETIME
                case DataUseEnum.TalsaroAlarmDetectTimeSecond:
                case DataUseEnum.TalsaroAlarmRevertTimeSecond:
                case DataUseEnum.TalsaroAlarmConfirmedTimeSecond:
                    dataTypeColumnStr = "DATETIME";
                    break;
                // UWORD
                case DataUseEnum.TalsaroAlarmDetectTimeMillisecond:
                case DataUseEnum.TalsaroAlarmRevertTimeMilliecond:
                case DataUseEnum.TalsaroAlarmConfirmedTimeMillisecond:
                    dataTypeColumnStr = "UWORD";
                    break;
            }
            return dataTypeColumnStr;
        }

        /// <summary>
        /// 表示メニュー文字列
        /// </summary>
        /// <returns></returns>
        public override string GetMenuTitle()
        {
            return Properties.Resources.LIST_DATA_VIEW_MENU_ALARM_EVENT;
        }
    }
}
