/*
 * Gives recipe data its IFileTypeDefine answers: the recipe log menu title, a viewer title and an
 * output name pattern with two format placeholders, the CSV file info type, the RecipeName
 * resource column, and no data joining. Logging product, CSV resource file type and the first-row
 * data-type string are virtual defaults (Undefined and null) for recipe subclasses to replace.
 */
namespace Talsaro.App.DataManagerTypes.FileTypeDefine
{
    public abstract class AbstractFileTypeDefineRecipe : IFileTypeDefine
    {
        public AbstractFileTypeDefineRecipe()
        {
        }

        /// <summary>
        /// ロギング元製品(CSVメッセージ配列使用時に必須)
        /// </summary>
        /// <returns></returns>
        public virtual LoggingProduct GetLoggingProduct()
        {
            return LoggingProduct.Undefined;
        }

        /// <summary>
        /// FileTypeの文字列(CSVメッセージ配列使用時に必須)
        /// </summary>
        /// <returns></returns>
        public virtual string GetCsvResourceFileType()
        {
            // Returning null means there is no CSV resource file type unless a subclass overrides
            // this.
            return null;
        }

        /// <summary>
        /// CSV一行目のデータ型用文字列
        /// </summary>
        /// <param name="dataUse"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public virtual string GetCsvDataTypeInfoColumn(ushort dataUse, ushort dataType)
        {
            return null;
        }

        /// <summary>
        /// 表示メニュー文字列
        /// </summary>
        /// <returns></returns>
        public string GetMenuTitle()
        {
            // GetMenuTitle and CanJoinData are not virtual here, unlike in the alarm base, so a
            // recipe subclass cannot override the menu text or the join flag.
            return Properties.Resources.LIST_DATA_VIEW_MENU_RECIPE;
        }

        /// <summary>
        /// 表示ダイアログ名
        /// </summary>
        /// <returns></returns>
        public string GetDialogTitle()
        {
            return "Recipe Viewer - {0}({1})";
        }

        /// <summary>
        /// 出力ファイル名(+日時+".csv")
        /// </summary>
        /// <returns></returns>
        public string GetOutPutFileName()
        {
            return "Recipe-{0}-{1}";
        }

        /// <summary>
        /// 結合可能フラグ
        /// </summary>
        /// <returns></returns>
        public bool CanJoinData()
        {
            // Recipe data is always reported as not joinable.
            return false;
        }

        #region Get最適化CSVインポート処理用情報

        /// <summary>
        /// CSVデータ部ファイル種別文字
        /// </summary>
        /// <returns></returns>
        public string GetCsvFileInfoType()
        {
            return "TALSARO_RECIPE";
        }

        /// <summary>
        /// CSVのリソース名列の項目名(最適化CSVインポートで使用)
        /// </summary>
        /// <returns></returns>
        public string GetCsvResourceTypeColumn()
        {
            return "RecipeName";
        }
        #endregion Get最適化CSVインポート処理用情報
    }
}
