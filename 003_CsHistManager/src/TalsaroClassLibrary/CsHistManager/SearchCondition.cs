/*
 * Holds a search and output condition in one serializable object and turns it into request objects
 * for different server operations. Each Create method builds a fresh request through an object
 * initializer, copying only the fields that request type carries. Every builder that sends
 * lotNumber and lotType replaces a null value with an empty string, while the alarm builder sends
 * no lot fields and fixes IsUnicode to 0. Reference values such as showSignalList and
 * valueSearchList are assigned rather than copied, so the request and this condition share the
 * same array or list.
 */
using System;
using System.Collections.Generic;
using Talsaro.App.Common;
using static Talsaro.App.Common.Define;
using Talsaro.App.EvreRel;

namespace Talsaro.App.HistManager
{
    /// <summary>
    /// 条件検索情報を定義する
    /// </summary>
	[Serializable]
    public class SearchCondition
    {
        /// <summary>グループ番号</summary>
        public int groupId = -1;
        /// <summary>コンフィグ番号</summary>
        public int configId = -1;
        /// <summary>プロジェクト番号</summary>
        public int projectId = -1;    // プロジェクト番号
        /// <summary>サーバ番号</summary>
        public int serverId = -1;     // サーバ番号
        /// <summary>ドライバ番号</summary>
        public int driverId = -1;     // ドライバ番号
        /// <summary>ロット番号</summary>
        public string lotNumber;      // ロット番号
        /// <summary>ロット種類</summary>
        public string lotType;        // ロット種類
        /// <summary>全期間検索フラグ</summary>
        public bool isAllPeriod;           // 日時条件が指定してあるか
        /// <summary>検索開始時刻(ローカル時刻)</summary>
        public DateTime searchBeginTimeLocal; // 検索開始時刻(ローカル時刻)
        /// <summary>検索終了時刻(ローカル時刻)</summary>
        public DateTime searchEndTimeLocal;   // 検索終了時刻(ローカル時刻)
        /// <summary>バックアップ保存データの検索結果を含めるか</summary>
        public bool isSearchBackupHist;    // バックアップ保存データの検索結果を含めるか
        /// <summary>検索対象パス</summary>
        public string searchTargetPath; // 検索対象パス
        /// <summary>アラームメッセージ</summary>
        public string alarmMessage;  // アラームメッセージ
        /// <summary>アラーム数</summary>
        public int alarmCount;       // アラーム数
        /// <summary>アラーム超過時にエラーを発生させるか</summary>
        public bool raisesErrorWhenOverAlarmCount; // アラーム超過時にエラーを発生させるか
        /// <summary>保存対象のみ検索フラグ</summary>
        public bool isHitSavingData;   // サーバが保存対象として判断したデータのみ取得するか
        /// <summary>アラーム・メンテ履歴検索種別</summary>
        public bool searchKind; // アラーム・メンテ履歴検索種別
        /// <summary>表示周期</summary>
        public int displayTermType;       // 表示周期
        /// <summary>表示対象</summary>
        public int[] showSignalList = null;    // 表示対象
        /// <summary>表示対象(全表示)</summary>
        public bool targetAllSignals = false;  // 表示対象(全表示)
        /// <summary>表示間隔(分)</summary>
        public int outputInterval= 0;     // 表示間隔(分)
        /// <summary>日別表示</summary>
        public bool byEachDay = false;         // 日別表示: 日別表示か(単位表示時のみ使用)
        /// <summary>表示件数</summary>
        public int numberOfRows = 0;      // 表示件数(単位表示時のみ使用)
        /// <summary>変化点検索</summary>
        public int changePointSearch;  // 変化点検索   ON:1/OFF:0
        /// <summary>一致条件</summary>
        public int compareType;       // 一致条件
        /// <summary>
        /// 値検索情報
        /// </summary>
        public List<VALUE_SEARCH_CONDITION> valueSearchList;

        /// <summary>Csv一括取得form表示の表示形式</summary>
        public DISP_FORM_OF_SIGNAL_VALUE dispForm = DISP_FORM_OF_SIGNAL_VALUE.DEC;  // CSV一括取得form表示の表示形式
        /// <summary>CSVファイルのエンコード</summary>
        public int CsvEncoding = 1;               // CSVファイルのエンコード

        /// <summary>
        /// 履歴検索要求データを生成する
        /// </summary>
        /// <returns>履歴検索要求データ</returns>
        public HistSearchRequest CreateHistSearchRequest()
        {
            // Basic history search: scope ids, lot filter, period, saved-data flag and config id.
            // Display, alarm, CSV and value settings are left out.
            var request = new HistSearchRequest
            {
                ProjectId = projectId,
                ServerId = serverId,
                DriverId = driverId,
                GroupId = groupId,
                LotNumber = lotNumber ?? string.Empty,
                LotType = lotType ?? string.Empty,
                IsAllPeriod = isAllPeriod,
                SearchBeginTimeLocal = searchBeginTimeLocal,
                SearchEndTimeLocal = searchEndTimeLocal,
                IsHitSavingData = isHitSavingData,
                ConfigId = configId,
            };
            // The begin and end times go out as the local times stored here; no conversion to GMT
            // happens in this method.
            return request;
        }

        /// <summary>
        /// アラーム検索要求データを生成する
        /// </summary>
        /// <returns>アラーム検索要求データ</returns>
        public AlarmSearchRequest CreateAlarmSearchRequest()
        {
            // Carries the scope ids, period and alarm filters. alarmMessage is passed as is, so a
            // null message stays null, unlike the lot fields in the other builders; IsUnicode is
            // always 0 from this method.
            var request = new AlarmSearchRequest
            {
                ProjectId = projectId,
                ServerId = serverId,
                DriverId = driverId,
                GroupId = groupId,
                IsAllPeriod = isAllPeriod,
                SearchBeginTimeLocal = searchBeginTimeLocal,
                SearchEndTimeLocal = searchEndTimeLocal,
                AlarmMessage = alarmMessage,
                AlarmCount = alarmCount,
                RaisesErrorWhenOverAlarmCount = raisesErrorWhenOverAlarmCount,
                SearchKind = searchKind,
                IsUnicode = 0,
            };
            // Each call returns a separate request object.
            return request;
        }

        /// <summary>
        /// 長期履歴取得要求データを生成する
        /// </summary>
        /// <returns>長期履歴取得要求データ</returns>
        public GetLongTermHistDataRequest CreateGetLongTermHistDataRequest()
        {
            // Extends the basic history search fields with displayTermType and showSignalList; a
            // null showSignalList reaches the request as null.
            var request = new GetLongTermHistDataRequest
            {
                ProjectId = projectId,
                ServerId = serverId,
                DriverId = driverId,
                GroupId = groupId,
                LotNumber = lotNumber ?? string.Empty,
                LotType = lotType ?? string.Empty,
                IsAllPeriod = isAllPeriod,
                SearchBeginTimeLocal = searchBeginTimeLocal,
                SearchEndTimeLocal = searchEndTimeLocal,
                IsHitSavingData = isHitSavingData,
                ConfigId = configId,
                DisplayTermType = displayTermType,
                ShowSignalList = showSignalList,
            };
            return request;
        }

        /// <summary>
        /// CSV一括取得要求データを生成する
        /// </summary>
        /// <returns>CSV一括取得要求データ</returns>
        public CreateBatchCsvHistDataRequest CreateBatchCsvHistDataRequest()
        {
            // Adds signal selection, output interval, per-day and row-count settings, display form
            // and encoding to the basic history search fields. With the defaults, targetAllSignals
            // is false, outputInterval and numberOfRows are 0, dispForm is DEC and CsvEncoding is
            // 1.
            var request = new CreateBatchCsvHistDataRequest
            {
                ProjectId = projectId,
                ServerId = serverId,
                DriverId = driverId,
                GroupId = groupId,
                LotNumber = lotNumber ?? string.Empty,
                LotType = lotType ?? string.Empty,
                IsAllPeriod = isAllPeriod,
                SearchBeginTimeLocal = searchBeginTimeLocal,
                SearchEndTimeLocal = searchEndTimeLocal,
                IsHitSavingData = isHitSavingData,
                ConfigId = configId,
                TargetAllSignals = targetAllSignals,
                OutputInterval = outputInterval,
                ByEachDay = byEachDay,
                NumberOfRows = numberOfRows,
                DispForm = dispForm,
                CsvEncoding = CsvEncoding,
                ShowSignalList = showSignalList,
            };
            // The request holds the same showSignalList array, so editing the array afterwards
            // also changes what the request sends.
            return request;
        }

        /// <summary>
        /// 値検索要求データを生成する
        /// </summary>
        /// <returns>値検索要求データ</returns>
        public HistValueSearchRequest HistValueSearchRequest()
        {
            // Adds changePointSearch, compareType and valueSearchList to the basic history search
            // fields; valueSearchList is assigned as the same list, and a null list reaches the
            // request as null.
            var request = new HistValueSearchRequest
            {
                ProjectId = this.projectId,
                ServerId = this.serverId,
                DriverId = this.driverId,
                GroupId = this.groupId,
                LotNumber = this.lotNumber ?? string.Empty,
                LotType = this.lotType ?? string.Empty,
                IsAllPeriod = this.isAllPeriod,
                SearchBeginTimeLocal = this.searchBeginTimeLocal,
                SearchEndTimeLocal = this.searchEndTimeLocal,
                IsHitSavingData = this.isHitSavingData,
                ConfigId = this.configId,
                ChangePointSearch = this.changePointSearch,
                CompareType = this.compareType,
                ValueSearchList = this.valueSearchList,
            };
            // Later edits to the scalar fields of this condition do not affect the returned
            // request, but edits to valueSearchList do.
            return request;
        }
    }
}
