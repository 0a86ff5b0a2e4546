/*
 * Gives fixed integer result codes for file, directory and string-conversion operations, so that
 * callers can compare a returned status against named constants.
 */
namespace Talsaro.App.Common
{
    /// <summary>
    /// 共通の処理結果コード(値は Talsaro.App.DataManagerUtility.Error と同じ)
    /// </summary>
    public static class CommonDef
    {
        /// <summary>
        /// Zero is the only success value. Every failure code below is positive, and the numbering
        /// skips values such as 1, 6 and 10.
        /// </summary>
        public const int COMPLETED_CD = 0;                  // 正常終了
        public const int FILE_NOT_FOUND_CD = 2;             // ファイルが無い
        public const int FILE_OPEN_ERR_CD = 3;              // ファイルオープン失敗
        public const int FILE_READ_ERR_CD = 4;              // ファイル読み込み失敗
        public const int FILE_WRITE_ERR_CD = 5;             // ファイル書き込み失敗
        public const int FILE_COPY_ERR_CD = 7;              // ファイルコピー失敗
        public const int FILE_MOVE_ERR_CD = 8;              // ファイル移動失敗
        public const int FILE_DELETE_ERR_CD = 9;            // ファイル削除失敗
        public const int DIRECTORY_CREATE_ERR_CD = 11;      // ディレクトリ作成失敗
        public const int DIRECTORY_DELETE_ERR_CD = 12;      // ディレクトリ削除失敗
        public const int STR_CONV_FAILED_CD = 22;           // 文字列変換エラー
    }
}
