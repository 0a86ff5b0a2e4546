/*
 * Holds the settings of one alarm: its ID, level, message, watch type, timeout, the graph it
 * watches, and whether a PLC write or a mail goes with it. Signal conditions live in a private
 * AlarmCond that is created with the object. They go in only through AddSaveCondition and are read
 * back through three read-only properties, which pick entries by condition type and index.
 * AlarmWatchType decides which entry RecoverOrDetectToSignalCond returns, so it should be set
 * before that property is read.
 */
namespace Talsaro.App.Common
{
    /// <summary>
    /// アラームコンフィグクラス
    /// </summary>
    public class AlarmConfig
    {
        /// <summary>
        /// アラームID
        /// </summary>
        private int alarmId;
        public int AlarmID
        {
            get { return alarmId; }
            set { alarmId = value; }
        }
        /// <summary>
        /// アラームレベル #3.0.0TK_GRAPH
        /// </summary>
        private Define.ALARM_LEVEL alarmLevel;
        public Define.ALARM_LEVEL AlarmLevel
        {
            get { return alarmLevel; }
            set { alarmLevel = value; }
        }

        private string message;
        /// <summary>
        /// メッセージ
        /// </summary>
        public string Message
        {
            get { return message; }
            set
            {
                
                message = value;
                //ここではMax値チェックはしない
            }
        }

        /// <summary>
        /// アラーム監視対象の種別  #3.0.0TK_GRAPH
        /// </summary>
        private AlarmInfo.ALARM_WATCH_TYPE alarmWatchType;
        public AlarmInfo.ALARM_WATCH_TYPE AlarmWatchType
        {
            get { return alarmWatchType; }
            set { alarmWatchType = value; }
        }

        /// <summary>
        /// タイムアウト時間
        /// </summary>
        private int timeOutValue = -1;
        /// <summary>
        /// タイムアウト時間
        /// </summary>
        public int TimeOutValue
        {
            // Starts at -1, not 0, so a value that was never set reads back as -1.
            get { return timeOutValue; }
            set { timeOutValue = value; }
        }

        /// <summary>
        /// アラーム条件
        /// </summary>
        private AlarmCond alarmCondition = new AlarmCond();

        /// <summary>
        /// 保存条件
        /// </summary>
        public void AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE type, AbsSaveSignalCond cond)
        {
            // The type given here is the key that DetectSignalCond, DetectSignalCondArr and
            // RecoverOrDetectToSignalCond later use to read the condition back.
            this.alarmCondition.AddSaveCondition(type, cond);
        }

        /// <summary>
        /// アラーム検出信号条件を取得
        /// </summary>
        public AbsSaveSignalCond DetectSignalCond
        {
            get
            {
                return this.alarmCondition.GetSignalCond(Define.SAVE_COND_SIGNAL_TYPE.ALARM_DETECT, 0);
            }
        }

        /// <summary>
        /// アラーム検出信号条件配列を取得
        /// </summary>
        public AbsSaveSignalCond[] DetectSignalCondArr
        {
            get
            {
                // Returns every ALARM_DETECT condition, whereas DetectSignalCond returns only the
                // one at index 0.
                return this.alarmCondition.GetSignalConds(Define.SAVE_COND_SIGNAL_TYPE.ALARM_DETECT);
            }
        }

        /// <summary>
        /// アラーム解消信号条件を取得(アラーム解消/アラーム検出完了信号条件)
        /// </summary>
        public AbsSaveSignalCond RecoverOrDetectToSignalCond
        {
            get
            {
                if (this.alarmWatchType == AlarmInfo.ALARM_WATCH_TYPE.NORMAL)
                {
                    // NORMAL alarms read index 0 of the separate ALARM_RECOVER type.
                    return
                        this.alarmCondition.GetSignalCond(Define.SAVE_COND_SIGNAL_TYPE.ALARM_RECOVER, 0);
                }
                if (this.alarmWatchType == AlarmInfo.ALARM_WATCH_TYPE.GRAPH)
                {
                    // GRAPH alarms have no condition for this role, so callers must handle null.
                    return null;
                }
                // Any watch type other than NORMAL and GRAPH ends up here and reads index 1 of
                // ALARM_DETECT, so DetectSignalCond and this property give entries 0 and 1 of the
                // same type.
                return
                    this.alarmCondition.GetSignalCond(Define.SAVE_COND_SIGNAL_TYPE.ALARM_DETECT, 1);
            }
        }

        /// <summary>
        /// 親のドライバコンフィグ
        /// </summary>
        private DriverConfig parentDriver;
        public DriverConfig ParentDriverConfig
        {
            get { return parentDriver; }
            // Only stores the reference; it does not add this alarm to the driver's own data.
            set { parentDriver = value; }
        }


        /// <summary>
        /// アラームが監視対象とするグラフの情報 #3.0.0TK_GRAPH
        public BaseGraphInfo BaseGraphInfo
        {
            get; set;
        }

        /// <summary>
        /// アラームが監視対象とするグラフの情報に設定する信号Id #3.0.0TK_GRAPH
        public int CompareId
        {
            get; set;
        }

        /// <summary>
        /// アラームが監視対象とするグラフの情報に付けられたグラフ名 #3.0.0TK_GRAPH
        public string BaseGraphName
        {
            get; set;
        }

        /// <summary>
        /// アラーム発生時・アラーム中にPLCに対して書き込みを行うかどうか
        /// </summary>
        public bool PlcWriteEnable
        {
            // Defaults to false; PlcWriteDevice below starts as an empty string rather than null.
            get; set;
        } = false;

        /// <summary>
        /// アラーム発生時、アラーム中にPLCに書き込みを行う信号
        /// </summary>
        public string PlcWriteDevice
        {
            get; set;
        } = string.Empty;

        /// <summary>
        /// アラーム発生後PLC書き込みタグをOFFするまでの遅延時間（分）
        /// </summary>
        public int PlcOffDelayMin
        {
            get; set;
        } = 0;

        /// <summary>
        /// アラーム発生時にメールを送信するらどうか
        /// </summary>
        public bool MailSendEnable
        {
            get; set;
        } = false;

        /// <summary>
        /// アラーム発生時送信するメールフォーマットのID
        /// </summary>
        public int MailFormatId
        {
            // Defaults to -1, like TimeOutValue, rather than 0.
            get; set;
        } = -1;
    }
}
