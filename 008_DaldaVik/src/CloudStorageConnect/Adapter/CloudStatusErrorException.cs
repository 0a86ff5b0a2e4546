/*
 * Exception for a failed cloud request. It keeps the numeric status and the name of the command
 * that failed. The message shown to users comes from a resource string chosen by command name, and
 * it is fixed in the base constructor before the fields are stored. The parameterless form uses
 * status 0 and an empty command name, which gives the general communication-error message.
 */
using System;

namespace Talsaro.App.DaldaVik
{
    /// <summary>
    /// クラウド状態ステータスエラー状態
    /// </summary>
    public class CloudStatusErrorException : ApplicationException
    {
        private int _status;

        /// <summary>
        /// デフォルトのクラウド状態ステータスエラー状態
        /// </summary>
        public CloudStatusErrorException() : this(0, string.Empty) { }

        private string _commandName = string.Empty;

        /// <summary>
        /// クラウド状態ステータスエラー状態
        /// </summary>
        public CloudStatusErrorException(int status, string commandName) : base(GetErrorMessage(commandName))
        {
            _status = status;
            _commandName = commandName;
        }

        /// <summary>
        /// The five search and history-export commands get the search-specific resource message.
        /// Any other name, including an empty one, gets the general communication-error message.
        /// The comparison is exact and case-sensitive.
        /// </summary>
        public static string GetErrorMessage(string commandName)
        {
            if (commandName == "HistSearch" ||
                commandName == "AlarmSearch" ||
                commandName == "HistValueSearch" ||
                commandName == "GetLongTermHistData" ||
                commandName == "CreateBatchCsvHistData")
            {
                return CloudMessageUtil.GetResString("ERR_CLOUD_COMMUNICATION_ERROR_SEARCH");
            }
            else
            {
                return CloudMessageUtil.GetResString("ERR_CLOUD_COMMUNICATION_ERROR");
            }
        }

        public int Status
        {
            get
            {
                return _status;
            }
        }

        public string CommandName
        {
            get
            {
                return _commandName;
            }
        }
    }
}
