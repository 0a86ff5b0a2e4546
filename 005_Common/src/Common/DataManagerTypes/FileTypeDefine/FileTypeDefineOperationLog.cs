/*
 * Describes GOT operation log files, implementing IFileTypeDefine directly. It reports GOT, allows
 * data joining, and supplies operation-log texts for the menu, dialog and output file name. It
 * also maps column codes 300–313 to CSV labels; each column has a fixed label, so dataType is not
 * consulted.
 */
using Talsaro.App.DataManagerTypes.Properties;

namespace Talsaro.App.DataManagerTypes.FileTypeDefine
{
    public class FileTypeDefineOperationLog : IFileTypeDefine
    {
        public FileTypeDefineOperationLog()
        {
        }

        #region インタフェース
        public LoggingProduct GetLoggingProduct()
        {
            return LoggingProduct.GOT;
        }

        public string GetCsvResourceFileType()
        {
            return BaseFileType.OperationLog.ToString();
        }

        /// <summary>
        /// メニューのタイトルを取得
        /// </summary>
        /// <returns></returns>
        public string GetMenuTitle()
        {
            return Resources.LIST_DATA_VIEW_MENU_OPE;
        }

        /// <summary>
        /// ダイアログのタイトルを取得
        /// </summary>
        /// <returns></returns>
        public string GetDialogTitle()
        {
            // The two placeholders {0} and {1} are left in the returned text.
            return "OperationLog Viewer - {0}({1})";
        }

        /// <summary>
        /// 出力ファイル名を取得
        /// </summary>
        /// <returns></returns>
        public string GetOutPutFileName()
        {
            // The output name pattern, also with two placeholders.
            return "OperationLog-{0}-{1}";
        }

        /// <summary>
        /// データ結合を行うか
        /// </summary>
        /// <returns></returns>
        public bool CanJoinData() => true;

        public string GetCsvFileInfoType()
        {
            // The identifier this kind returns for the CSV file-info type column.
            return "TALSARO_OPE";
        }

        public string GetCsvResourceTypeColumn()
        {
            // Header text for the resource type name column.
            return "OperationName";
        }

        /// <summary>
        /// Labels come from dataUse alone; unknown codes give an empty string.
        /// </summary>
        public string GetCsvDataTypeInfoColumn(ushort dataUse, ushort dataType)
        {
            string result = "";

            switch ((DataUseEnum)dataUse)
            {
                // Log No.
                case DataUseEnum.GOTOperationLogLogNo:
                    result = "UWORD";
                    break;
                case DataUseEnum.GOTOperationLogLoggingTime:
                    result = "DATETIME";
                    break;
                // The function number is labelled STRING like the names, not UWORD like the log
                // number.
                case DataUseEnum.GOTOperationLogFunctionNo:
                case DataUseEnum.GOTOperationLogFunctionName:
                case DataUseEnum.GOTOperationLogFunctionTypeName:
                case DataUseEnum.GOTOperationLogOperationName:
                case DataUseEnum.GOTOperationLogOperatorName:
                case DataUseEnum.GOTOperationLogDataFormat:
                case DataUseEnum.GOTOperationLogDeviceName:
                case DataUseEnum.GOTOperationLogChangeValue:
                case DataUseEnum.GOTOperationLogBeforChangeValue:
                    result = "STRING";
                    break;
                // Operator ID, user ID and action number share the UWORD label with the log
                // number.
                case DataUseEnum.GOTOperationLogOperatorID:
                case DataUseEnum.GOTOperationLogUserId:
                case DataUseEnum.GOTOperationLogActionNo:
                    result = "UWORD";
                    break;
                default:

                    break;
            }

            return result;
        }
        #endregion
    }
}
