/*
 * Builds the HistValueSearch request text from scope IDs, lot strings, a time range, option flags
 * and a list of value conditions. The properties hold the values until CreateCommandString runs.
 * That method writes the fixed header fields after the base text, then a ConditionNum line, then
 * one numbered group of lines per condition. In each group the ConditionValue is converted
 * according to the condition's DataType. Scope IDs and ConfigId default to -1, both times default
 * to the moment the object was created, and IsHitSavingData defaults to true.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Talsaro.App.Common;

namespace Talsaro.App.EvreRel
{
    /// <summary>履歴条件検索 要求</summary>
    public class HistValueSearchRequest : HistoryRequestBase
    {
        /// <summary>プロジェクトId</summary>
        private int projectId = -1;
        /// <summary>対象サーバーコンフィグId</summary>
        private int serverId = -1;
        /// <summary>対象ドライバーコンフィグId</summary>
        private int driverId = -1;
        /// <summary>対象グループId</summary>
        private int groupId = -1;
        /// <summary>Lot Number名</summary>
        private string lotNumberStr = string.Empty;
        /// <summary>Lot Type名</summary>
        private string lotTypeStr = string.Empty;
        /// <summary>全期間検索か?</summary>
        private bool isAllPeriod;
        /// <summary>検索需要 開始日時</summary>
        private DateTime searchBeginTimeLocal = DateTime.Now;
        /// <summary>検索需要 終了日時</summary>
        private DateTime searchEndTimeLocal = DateTime.Now;
        /// <summary>変化点検索指定</summary>
        private int changePointSearch;
        /// <summary>期間検索コンディション指定</summary>
        private int compareType;
        /// <summary>保存データ抽出か</summary>
        private bool isHitSavingData = true;
        /// <summary>配置設定ID</summary>
        private int configId = -1;
        /// <summary>検索条件リスト</summary>
        private List<VALUE_SEARCH_CONDITION> valueSearchList;
        /// <summary>プロジェクト名</summary>
        private string projectNameStr = string.Empty;
        /// <summary>サーバーホスト名</summary>
        private string serverHostStr = string.Empty;
        /// <summary>ドライバーホスト名</summary>
        private string driverHostStr = string.Empty;
        /// <summary>グループ名</summary>
        private string groupNameStr = string.Empty;

        /// <summary>プロジェクトId</summary>
        public int ProjectId
        {
            get { return this.projectId; }
            set { this.projectId = value; }
        }

        /// <summary>対象サーバーコンフィグId</summary>
        public int ServerId
        {
            get { return this.serverId; }
            set { this.serverId = value; }
        }

        /// <summary>対象ドライバーコンフィグId</summary>
        public int DriverId
        {
            get { return this.driverId; }
            set { this.driverId = value; }
        }

        /// <summary>対象グループId</summary>
        public int GroupId
        {
            get { return this.groupId; }
            set { this.groupId = value; }
        }

        /// <summary>Lot Number名</summary>
        public string LotNumber
        {
            get { return this.lotNumberStr; }
            set { this.lotNumberStr = value; }
        }

        /// <summary> Lot Type名</summary>
        public string LotType
        {
            get { return this.lotTypeStr; }
            set { this.lotTypeStr = value; }
        }

        /// <summary>全期間検索か?</summary>
        public bool IsAllPeriod
        {
            get { return this.isAllPeriod; }
            set { this.isAllPeriod = value; }
        }

        /// <summary>検索需要 開始日時 ローカル時間</summary>
        public DateTime SearchBeginTimeLocal
        {
            get { return this.searchBeginTimeLocal; }
            set { this.searchBeginTimeLocal = value; }
        }

        /// <summary>検索需要 終了日時 ローカル時間</summary>
        public DateTime SearchEndTimeLocal
        {
            get { return this.searchEndTimeLocal; }
            set { this.searchEndTimeLocal = value; }
        }

        /// <summary>保存データ抽出か</summary>
        public bool IsHitSavingData
        {
            get { return this.isHitSavingData; }
            set { this.isHitSavingData = value; }
        }

        /// <summary>配置設定ID</summary>
        public int ConfigId
        {
            get { return this.configId; }
            set { this.configId = value; }
        }

        /// <summary>変化点検索指定</summary>
        public int ChangePointSearch
        {
            get { return this.changePointSearch; }
            set { this.changePointSearch = value; }
        }

        /// <summary>期間検索コンディション指定</summary>
        public int CompareType
        {
            get { return this.compareType; }
            set { this.compareType = value; }
        }

        /// <summary>検索条件のリスト</summary>
        public List<VALUE_SEARCH_CONDITION> ValueSearchList
        {
            get { return this.valueSearchList; }
            set { this.valueSearchList = value; }
        }

        /// <summary>構築子</summary>
        public HistValueSearchRequest()
        {
            this._command = "HistValueSearch";
            this._type = CommandType.Request;
        }

        /// <summary>要求文字列の生成</summary>
        /// <returns>要求文字列</returns>
        internal override string CreateCommandString()
        {
            // ValueSearchList starts as null and its Count is read directly, so it must be
            // assigned, even as an empty list, before this method runs; an empty list gives
            // ConditionNum: 0 and no condition lines.
            StringBuilder builder = new StringBuilder(base.CreateCommandString());

            // Header lines follow the base text in a fixed order, and an unset scope ID is sent as
            // -1, for example "ProjectId: -1".
            builder.AppendLine(string.Format("ProjectId: {0}" , this.projectId.ToString()));
            builder.AppendLine(string.Format("ServerId: {0}"  , this.serverId.ToString()));
            builder.AppendLine(string.Format("DriverId: {0}"  , this.driverId.ToString()));
            builder.AppendLine(string.Format("GroupId: {0}"   , this.groupId.ToString()));
            builder.AppendLine(string.Format("LotNumber: {0}" , this.lotNumberStr));
            builder.AppendLine(string.Format("LotType: {0}"   , this.lotTypeStr));
            // Booleans are sent as 1 or 0, so IsAllPeriod set to true gives "IsAllPeriod: 1".
            builder.AppendLine(string.Format("IsAllPeriod: {0}" , (this.isAllPeriod)? 1 : 0));

            // Both times are written as they are held, with no time zone conversion, using a
            // year/month/day 24-hour pattern; in a custom pattern the "/" and ":" are replaced by
            // the current culture's date and time separators.
            builder.AppendLine(string.Format("SearchBeginTimeLocal: {0:yyyy/MM/dd HH:mm:ss}" , this.searchBeginTimeLocal));
            builder.AppendLine(string.Format("SearchEndTimeLocal: {0:yyyy/MM/dd HH:mm:ss}"   , this.searchEndTimeLocal));

            builder.AppendLine(string.Format("IsHitSavingData: {0}" , (this.isHitSavingData)? 1 : 0));
            builder.AppendLine(string.Format("ConfigId: {0}" , this.configId));

            // ChangePointSearch and CompareType are plain integers passed through as set, and both
            // default to 0.
            builder.AppendLine(string.Format("ChangePointSearch: {0}" , this.changePointSearch));
            builder.AppendLine(string.Format("CompareType: {0}", this.compareType));

            // The count line tells the receiver how many numbered groups follow; with three
            // conditions it reads "ConditionNum: 3" and the groups use suffixes 1 to 3.
            builder.AppendLine(string.Format("ConditionNum: {0}", this.valueSearchList.Count));

            // Each iteration appends its lines in a fixed order: SearchSignalID, DevAddress,
            // DataType, TermID, ConditionType, ConditionValue, ConditionSignalID.
            for(int loop = 0; loop < this.valueSearchList.Count; loop ++ ) {
                // Keys carry loop + 1, so numbering starts at 1: the first condition writes
                // SearchSignalID1 and DevAddress1, and the second writes SearchSignalID2.
                builder.AppendLine(string.Format("SearchSignalID{0}: {1}", (loop + 1), this.valueSearchList[loop].SignalID));
                builder.AppendLine(string.Format("DevAddress{0}: {1}"    , (loop + 1), this.valueSearchList[loop].DevAddress));
                // DataType and TermID are cast to int, so their numeric values are sent instead of
                // member names.
                builder.AppendLine(string.Format("DataType{0}: {1}"      , (loop + 1), (int)this.valueSearchList[loop].DataType));
                builder.AppendLine(string.Format("TermID{0}: {1}"        , (loop + 1), (int)this.valueSearchList[loop].TermID));

                builder.AppendLine(string.Format("ConditionType{0}: {1}" , (loop + 1), this.valueSearchList[loop].ConditionType));

                bool dataBool;
                Int64 dataLong;
                double dataDouble;
                String dataString = "";

                #region DATATYPEによって変換する
                // ConditionValue is an object whose runtime type must match DataType exactly,
                // because each cast here is an unboxing. For example, a boxed Int32 under WORD
                // throws InvalidCastException, since only a boxed Int64 unboxes to Int64. A
                // DataType not listed in any case writes no ConditionValue line for that
                // condition, though its other lines still appear.
                switch( this.valueSearchList[loop].DataType ) {
                // Bool型
                case Define.DATA_TYPE.BIT:
                    // BIT values are sent as 1 or 0 rather than True or False.
                    dataBool = (bool)this.valueSearchList[loop].ConditionValue;
                    if (dataBool == true)
                    {
                        builder.AppendLine(string.Format("ConditionValue{0}: {1}", (loop + 1), 1));
                    }
                    else {
                        builder.AppendLine(string.Format("ConditionValue{0}: {1}", (loop + 1), 0)); 
                    }
                    break;

                // Int16型 // Int32型 // UInt16型 // UInt32型 // Int64型 // UInt64型 // DateTime型 HistVew内部データ型
                case Define.DATA_TYPE.WORD:
                case Define.DATA_TYPE.LONG:
                case Define.DATA_TYPE.UWORD:
                case Define.DATA_TYPE.ULONG:
                case Define.DATA_TYPE.BYTE:
                case Define.DATA_TYPE.UBYTE:
                case Define.DATA_TYPE.BCD16:
                case Define.DATA_TYPE.BCD32:
                            
                    // All the integer-like types, including both BCD forms, share this path and
                    // are written as a signed 64-bit decimal number.
                    dataLong = (Int64)this.valueSearchList[loop].ConditionValue;
                    builder.AppendLine(string.Format("ConditionValue{0}: {1}", (loop + 1), dataLong));
                    break;

                // Float型 // Double型
                case Define.DATA_TYPE.FLOAT:
                case Define.DATA_TYPE.DOUBLE:
                    // Floating values are formatted with the current culture, so the decimal
                    // separator in the sent text follows that culture.
                    dataDouble = (double)this.valueSearchList[loop].ConditionValue;
                    builder.AppendLine(string.Format("ConditionValue{0}: {1}", (loop + 1), dataDouble));
                    break;
                
                // String型
                case Define.DATA_TYPE.STRING:
                    // STRING values are written unchanged after the colon.
                    dataString = (String)this.valueSearchList[loop].ConditionValue;
                    builder.AppendLine(string.Format("ConditionValue{0}: {1}", (loop + 1), dataString));
                    break;
                }
                #endregion
                
                // ConditionSignalID closes each group and comes after the value line.
                builder.AppendLine(string.Format("ConditionSignalID{0}: {1}", (loop + 1), this.valueSearchList[loop].ConditionSignalID));
            }

            return builder.ToString();
        }
    }
}
