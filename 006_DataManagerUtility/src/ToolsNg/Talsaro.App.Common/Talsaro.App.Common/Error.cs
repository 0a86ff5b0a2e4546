/*
 * Lists the numeric result codes for this program, with OK as zero and every failure nonzero.
 * General codes run from 1 to 35, and no member has the value 33. They are grouped as file and
 * directory errors, then communication errors, then single conditions. Two fatal codes sit far
 * above that range.
 */
namespace Talsaro.App.DataManagerUtility
{
    /*-----------------------------------------------------------------
     * Error Message code
     *
     *-----------------------------------------------------------------*/
    public enum Error
    {
        /// <summary>
        /// Because OK is zero, default(Error) and an unset Error field both read as success.
        /// </summary>
        OK = 0,          // 正常終了

        // 一般
        INTERNAL_ERR = 1,                   // 内部エラー
        FILE_NOT_FOUND_ERR = 2,             // ファイルが無い
        FILE_OPEN_ERR = 3,                  // ファイルオープン失敗
        FILE_READ_ERR = 4,                  // ファイル読み込み失敗
        FILE_WRITE_ERR = 5,                  // ファイル書き込み失敗
        FILE_FORMAT_ERR = 6,                  // ファイル解析失敗
        FILE_COPY_ERR = 7,                  // ファイルコピー失敗
        FILE_MOVE_ERR = 8,                  // ファイル移動失敗
        FILE_DELETE_ERR = 9,                  // ファイル削除失敗
        /// <summary>
        /// This code is distinct from FILE_READ_ERR (4), even though both have the same
        /// description, so code that switches on results must handle each one separately.
        /// </summary>
        FILE_LOAD_ERR = 10,                 // ファイル読み込み失敗
        CREATE_DIRECTORY_ERR = 11,                 // ディレクトリ作成失敗
        DELETE_DIRECTORY_ERR = 12,                 // ディレクトリ削除失敗
        DIRECTORY_NOT_FOUND_ERR = 13,                 // ディレクトリが存在しない

        // 通信周り
        COMMUNICATION_FORMAT_ERR = 14,                  // 通信フォーマットエラー
        COMMUNICATION_CONNECT_ERR = 15,                  // 接続エラー
        COMMUNICATION_RECV_ERR = 16,                  // 受信エラー
        COMMUNICATION_SEND_ERR = 17,                  // 送信エラー
        COMMUNICATION_LISTEN_ERR = 18,                  // リッスンエラー
        COMMUNICATION_ACCEPT_ERR = 19,                  // 受付エラー

        DETECTED_COMPULSION_INTERRUPTION_ERR = 20, // 強制中断検知

        INITIALIZE_ERR = 21, // 初期化失敗

        STRING_CONVERT_ERR = 22, // 文字列変換エラー

        MEMORY_ALLOC_ERR = 23, // メモリー確保エラー

        TIMEOUT_ERR = 24, // タイムアウト

        DATABASE_ERR = 25, // データベース共通エラー

        TRIAL_END_ERR = 26, // 体験期間終了

        DB_SEARCH_DSP_COUNT_OVER_ERR = 27, // 検索結果が最大表示件数を超える場合
        GOT_EX_RECIPE_SIZE_ERR = 28, // GOT拡張領域のレシピサイズ不正

        HSDL_DATE_TIME_ERR = 29, // 作業ファイルからread時刻不正

        DB_DATE_TIME_ERR = 30, // DBからの取得時刻不正

        NOT_SUPPORT_COMMAND = 31, // サポートされていないコマンド

        SEARCH_ALARM_COUNT_OVER_LIMIT = 32,//アラーム履歴検索時データ件数上限により検索未実施

        TARGET_DATA_NOT_FOUND_ERR = 34,// 検索対象データがない為処理未実施

        SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT = 35,//稼働サマリー履歴検索時データ件数上限により検索未実施

        /// <summary>
        /// 0x901 is 2305 and 0x8FE is 2302, so the second fatal code is lower than this one even
        /// though it is declared after it.
        /// </summary>
        FATAL_NULL_ERR = 0x901,     // Nullのセット時
        FATAL_ILLIGAL_REF_TYPE = 0x8FE // 不正なRefTypeが与えられた時
    }
}
