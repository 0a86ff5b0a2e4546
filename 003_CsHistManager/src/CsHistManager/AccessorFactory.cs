/*
 * Picks and builds the HistoryAccessor that history reads go through, using global Define settings
 * and whether the caller is running a backup. When Define.IS_USE_DB is set, a database accessor is
 * returned whatever the backup flag. Otherwise, monitor terminals and RD systems get a remote
 * accessor, and every other case gets a file accessor. Each choice is logged.
 */
using Talsaro.App.Common;
using Talsaro.App.HistManager;
using Talsaro.Utility.Log;

namespace Talsaro.App.HistManager
{
    public class AccessorFactory
    {
        /// <summary>
        /// A private constructor means the class is only used through its static CreateInstance
        /// methods.
        /// </summary>
        private AccessorFactory()
        {
        }

        public static HistoryAccessor CreateInstance()
        {
            // Callers that are not backing up use this overload.
            return AccessorFactory.CreateInstance(false);
        }

        public static HistoryAccessor CreateInstance(bool isBackup)
        {
            HistoryAccessor instance = null;

            if (Define.IS_USE_DB)
            {
                instance = new HistDbAccessor();
                LogWriter.Log("new HistDbAccessor");
            }
            else
            {
                // A backup always reads local files, even on a monitor terminal or an RD system.
                if (!isBackup)
                {
                    if (Define.SYSTEM_TERMINAL_TYPE == Define.TerminalType.MONITOR
                        || Define.SYSTEM_TYPE_RD == true)
                    {
                        // for MonitorClient
                        instance = new HistRemoteAccessor();
                        LogWriter.Log("new HistRemoteAccessor");
                    }
                    else
                    {
                        // for MonitorServer
                        instance = new HistFileAccessor();
                        LogWriter.Log("new HistFileAccessor");
                    }
                }
                else
                {
                    // (isBackup == true)
                    // for MonitorServer (during backup)
                    instance = new HistFileAccessor();
                    LogWriter.Log("new HistFileAccessor");
                }
            }

            return instance;
        }
    }
}
