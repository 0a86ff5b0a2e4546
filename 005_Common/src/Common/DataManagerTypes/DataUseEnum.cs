/*
 * Gives each column a data file can carry a ushort code, grouped in blocks by file kind. The
 * blocks are 100–107 Talsaro trend, 120–130 Talsaro alarm, 200s GOT data log, 220s alarm log, 240s
 * alarm log Ex, 260s recipe and 280s recipe Ex. They continue with 300s operation log, 400s data
 * logging, 410s event logging, 500s SPU logging data, and 600s and 610s DB trend and DB event
 * data. The FileTypeDefine classes cast a raw ushort dataUse to this enum and switch on it to
 * choose the CSV data-type label for a column. Each class matches only codes from its own block. A
 * timestamp is split into a seconds code and a separate millisecond or nanosecond code.
 */
namespace Talsaro.App.DataManagerTypes
{
    /// <summary>
    /// The ushort base type matches the ushort dataUse parameter of GetCsvDataTypeInfoColumn, which
    /// casts straight to this enum. The switches match numeric values, not names, so changing a
    /// value changes which label a code receives. A code not named here still casts without error
    /// but falls to a switch's default and yields an empty string. Values are written in hex with
    /// the decimal in the trailing comment: 0xF3 is 243, GOTAlarmExtMessage. New members belong
    /// inside their block's range so each class's switch keeps covering only its own file kind.
    /// </summary>
    public enum DataUseEnum : ushort
    {
        // ***** トレンドデータファイル *****
        //!< 共通項目の収集日時（秒部分）
        TalsaroTrendCollectTimeSecond = 0x0064,       //!< 100

        //!< 共通項目の収集日時（ミリ秒部分）
        TalsaroTrendCollectTimeMillisecond = 0x0065,  //!< 101

        //!< 共通項目のシーケンス番号
        TalsaroTrendSequenceNo = 0x0066,              //!< 102

        //!< 共通項目のエラーコード
        TalsaroTrendErrorCode = 0x0067,               //!< 103

        //!< トレンドロットNo.
        TalsaroTrendLotNo = 0x0068,                   //!< 104

        //!< ロット区切りタイプ
        TalsaroTrendLotType = 0x0069,                 //!< 105

        //!< トレンドデータ
        TalsaroTrendData = 0x006A,                    //!< 106

        //! リンクデータ情報
        TalsaroLinkDataInfo = 0x006B,                 //!< 107

        // ***** アラーム情報 *****
        //!< アラームID(コード)
        TalsaroAlarmId = 0x0078,                      //!< 120

        //!< アラーム発生フラグ
        TalsaroAlarmFlug = 0x0079,                    //!< 121

        //!< アラーム発生の日時（秒部分）
        TalsaroAlarmDetectTimeSecond = 0x007A,        //!< 122

        //!< アラーム発生の日時（ミリ秒部分）
        TalsaroAlarmDetectTimeMillisecond = 0x007B,   //!< 123

        //!< アラーム復旧の日時（秒部分）
        TalsaroAlarmRevertTimeSecond = 0x007C,        //!< 124

        //!< アラーム復旧の日時（ミリ秒部分）
        TalsaroAlarmRevertTimeMilliecond = 0x007D,    //!< 125

        //!< アラーム確認の日時（秒部分）
        TalsaroAlarmConfirmedTimeSecond = 0x007E,     //!< 126

        //!< アラーム確認の日時（ミリ秒部分）
        TalsaroAlarmConfirmedTimeMillisecond = 0x007F,//!< 127

        //!< アラームメッセージ
        TalsaroAlarmMessage = 0x0080,                 //!< 128

        //!< アラームグループID
        TalsaroAlarmGroupId = 0x0081,                 //!< 129

        //!< アラームグループ名
        TalsaroAlarmGroupName = 0x0082,               //!< 130



        // ***** データログ *****
        //!< 収集日時（秒部分）
        GOTDataCollectTimeSecond = 0xC8,      //!< 200

        //!< データログ有効フラグ
        GOTDataLogEnabledFlug = 0xC9,      //!< 201

        //!< データログトレンドデータ
        GOTDataTrendData = 0xCA,      //!< 202



        // ***** アラームログ *****
        //!< 発報時刻
        GOTAlarmedDate = 0xDC,      //!< 220

        //!< アラームメッセージ
        GOTAlarmMessage = 0xDD,      //!< 221

        //!< 復帰時刻
        GOTAlarmRevertDate = 0xDE,      //!< 222

        //!< 確認時刻
        GOTAlarmConfirmDate = 0xDF,      //!< 223

        //!< 復帰までの時間
        GOTAlarmIncreaseTime = 0xE0,      //!< 224

        //!< 発報回数
        GOTAlamedCount = 0xE1,      //!< 225



        // ***** アラームログEx *****
        //!< リビジョン(TOP)
        GOTAlarmExtTopCommentNo = 0xF0,      //!< 240

        //!< リビジョン(MID)
        GOTAlarmExtMidCommentNo = 0xF1,      //!< 241

        //!< リビジョン(SUB)
        GOTAlarmExtCommentNo = 0xF2,      //!< 242

        //!< メッセージ
        GOTAlarmExtMessage = 0xF3,      //!< 243

        //!< ステータス（テキスト結合表示）
        GOTAlarmExtStatus = 0xF4,      //!< 244

        //!< 発生時刻
        GOTAlarmExtDate = 0xF5,      //!< 245

        //!< 復旧時刻
        GOTAlarmExtRevertDate = 0xF6,      //!< 246

        //!< 確認時刻
        GOTAlarmExtConfirmDate = 0xF7,      //!< 247

        //!< レベル
        GOTAlarmExtLevel = 0xF8,      //!< 248

        //!< グループ番号
        GOTAlarmExtGroup = 0xF9,      //!< 249

        //!< 発生回数
        GOTAlarmExtCount = 0xFA,      //!< 250

        //!< 有効時間
        GOTAlarmExtDownIncreaseTime = 0xFB,      //!< 251

        //!< 経過時間
        GOTAlarmExtDownTime = 0xFC,      //!< 252



        // ***** レシピ *****
        //!< デバイス
        GOTRecipeDevice = 0x0104,      //!< 260

        //!< デバイス値（テキスト結合表示）
        GOTRecipeDeviceValue = 0x0105,      //!< 261



        // ***** レシピEx *****
        //!< Rowインデックス
        GOTRecipeExtRowIndex = 0x0118,      //!< 280

        //!< デバイスコメント
        GOTRecipeExtDeviceComment = 0x0119,      //!< 281

        //!< デバイスタイプ名（テキスト結合表示）
        GOTRecipeExtDeviceType = 0x011A,      //!< 282

        //!< 表示形式（テキスト結合表示）
        GOTRecipeExtDispFormat = 0x011B,      //!< 283

        //!< サイズ
        GOTRecipeExtSize = 0x011C,      //!< 284

        //!< デバイス値
        GOTRecipeExtDeviceValue = 0x011D,      //!< 285

        // ***** 操作ログ *****
        //!< ログNo.
        GOTOperationLogLogNo = 0x012C,      // 300

        //!< 対象ログ日時
        GOTOperationLogLoggingTime = 0x012D,      // 301

        //!< 機能No
        GOTOperationLogFunctionNo = 0x012E,      // 302

        //!< 機能名
        GOTOperationLogFunctionName = 0x012F,      // 303

        //!< 機能タイプ名
        GOTOperationLogFunctionTypeName = 0x0130,      // 304

        //!< 操作名
        GOTOperationLogOperationName = 0x0131,      // 305

        //!< 操作者名
        GOTOperationLogOperatorName = 0x0132,      // 306

        //!< オペレータID
        GOTOperationLogOperatorID = 0x0133,      // 307

        //!< ユーザーID
        GOTOperationLogUserId = 0x0134,      // 308

        //!< 動作No
        GOTOperationLogActionNo = 0x0135,      // 309

        //!< データフォーマット
        GOTOperationLogDataFormat = 0x0136,      // 310

        //!< デバイス名
        GOTOperationLogDeviceName = 0x0137,      // 311

        //!< 変更値
        GOTOperationLogChangeValue = 0x0138,      // 312

        //!< 変更前値
        GOTOperationLogBeforChangeValue = 0x0139,      // 313


        //***** データロギング *****
        //!< 収集日時(秒部分)
        HsdlDataLoggingDateTimeSecond = 0x0190,      // 400

        //!< 収集日時(ナノ秒部分)
        HsdlDataLoggingDateTimeNanosecond = 0x0191,      // 401

        //!< インデックス(※モデル最大256点とトリガーログはRAWフォーマットでは出力しない)
        HsdlDataLoggingIndex = 0x0192,      // 402

        //!< トリガー発生フラグ
        HsdlDataLoggingTriggerOccurredFlag = 0x0193,      // 403

        //!< トレンドデータ
        HsdlDataLoggingTrendData = 0x0194,      // 404



        //***** イベントロギング *****
        //!< 収集日時(秒部分)
        HsdlEventLoggingDateTimeSecond = 0x019A,      // 410

        //!< 収集日時(ナノ秒部分)
        HsdlEventLoggingDateTimeNanosecond = 0x019B,      // 411

        //!< 発生イベントNo.
        HsdlEventLoggingOccurredEventNo = 0x019C,      // 412

        //!< ステータス
        HsdlEventLoggingStatus = 0x019D,      // 413

        //!< イベントログ名
        HsdlEventLoggingName = 0x019E,      // 414

        //!< コメント
        HsdlEventLoggingComment = 0x019F,      // 415

        //!< モニタリングデータ
        HsdlEventLoggingMonitoringData = 0x01A0,      // 416



        // ***** SPUロギングデータ用  *****
        //!< インデックス(※モデル最大256点とトリガーログはRAWフォーマットでは出力しない)
        SpuLoggingDataIndex = 0x01F4,      // 500

        //!< 収集日時(秒部分)
        SpuLoggingDataDateTimeSecond = 0x01F5,      // 501

        //!< 収集日時(ナノ秒部分)
        SpuLoggingDataNanoSecond = 0x01F6,      // 502

        //!< Sample番号(トリガー発生時に0からcntup)
        SpuLoggingDataSampleIndex = 0x01F7,      // 503

        //!< トレンドデータ
        SpuLoggingDataTrendData = 0x01F8,      // 504


        // ***** DBトレンドデータ用  *****
        //!< 秒部分
        DbTrendDateTimeSecond = 0x0258,     // 600

        //!< ナノ秒部分
        DbTrendDateTimeNanosecond = 0x0259,     // 601

        //!< データ
        DbTrendData = 0x025A,     // 602

        // ***** DBイベントデータ用  *****
        //!< 秒部分
        DbEventDateTimeSecond = 0x0262, // 610

        //!< ナノ秒部分
        DbEventDateTimeNanosecond = 0x0263, // 611

        //!< データ
        DbEventData = 0x0264, // 612
    }
}
