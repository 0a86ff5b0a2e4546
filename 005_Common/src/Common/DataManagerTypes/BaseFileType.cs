namespace Talsaro.App.DataManagerTypes
{
    /// <summary>
    /// ファイルタイプ
    /// </summary>
    public enum BaseFileType
    {
        Undefined = -1,


        /// <summary>
        /// Member names are written to CSV through ToString by the file type definitions, so
        /// renaming a member changes the output text.
        /// </summary>
        TrendData = 0,      //!< Talsaro, トレンドデータ
        AlarmData = 1,      //!< Talsaro, アラームデータ

        DataLog = 10,       //!< GOT, データログ
        AlarmLog = 11,      //!< GOT, アラームログ
        AlarmLogEx = 12,    //!< GOT, アラームログEx
        Recipe = 13,        //!< GOT, レシピ
        RecipeEx = 14,      //!< GOT, レシピEx
        OperationLog = 15,  //!< GOT, 操作ログ

        DataLogging = 20,   //!< データロギングポータブル, データロギング
        EventLogging = 21,  //!< データロギングポータブル, イベントロギング

        LoggingData = 30,   //!< SPU

        DBTrendData = 40,   //!< DB, トレンドデータ
        DBEventData = 41,   //!< DB, イベントデータ

    }
}
