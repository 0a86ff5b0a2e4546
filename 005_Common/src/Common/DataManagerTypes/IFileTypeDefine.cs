namespace Talsaro.App.DataManagerTypes
{
    /// <summary>
    /// ファイルタイプ依存定義
    /// </summary>
    public interface IFileTypeDefine
    {
        /// <summary>
        /// Each definition returns one fixed product. The dataUse and dataType arguments of
        /// GetCsvDataTypeInfoColumn are raw DataUseEnum and SystemDataTypeEnum codes.
        /// </summary>
        LoggingProduct GetLoggingProduct();

        /// <summary>
        /// メニューのタイトルを取得
        /// </summary>
        /// <returns></returns>
        string GetMenuTitle();

        /// <summary>
        /// ダイアログのタイトルを取得
        /// </summary>
        /// <returns></returns>
        string GetDialogTitle();

        /// <summary>
        /// 出力ファイル名を取得
        /// </summary>
        /// <returns></returns>
        string GetOutPutFileName();

        /// <summary>
        /// データ結合を行うか
        /// </summary>
        /// <returns></returns>
        bool CanJoinData();

        /// <summary>
        /// CSVのファイル情報タイプ列に使用する文字列を取得
        /// </summary>
        /// <returns></returns>
        string GetCsvFileInfoType();

        /// <summary>
        /// CSVのリソース種別名列に使用する文字列を取得
        /// </summary>
        /// <returns></returns>
        string GetCsvResourceTypeColumn();

        /// <summary>
        /// CSVのリソース種別列に使用する文字列を取得
        /// </summary>
        /// <returns></returns>
        string GetCsvResourceFileType();

        /// <summary>
        /// CSVのデータタイプ列に使用する文字列を取得
        /// </summary>
        /// <returns></returns>
        string GetCsvDataTypeInfoColumn(ushort dataUse, ushort dataType);
    }
}
