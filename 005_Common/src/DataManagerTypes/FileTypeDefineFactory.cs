/*
 * Maps a BaseFileType value to a new instance of the IFileTypeDefine implementation that handles
 * it, using one static switch. Each call builds a fresh object. A value with no case falls through
 * to a null result, so callers must check for null before using the definition.
 */
using Talsaro.App.DataManagerTypes.FileTypeDefine;

namespace Talsaro.App.DataManagerTypes
{
    /// <summary>
    /// ファイル定義ファクトリークラス
    /// </summary>
    public class FileTypeDefineFactory
    {
        /// <summary>
        /// ファイル定義インターフェースの実装クラスのインスタンスを生成します
        /// </summary>
        /// <param name="type">定義クラス生成種別</param>
        /// <returns>ファイル定義インターフェースの実装クラスのインスタンス</returns>
        public static IFileTypeDefine CreateFileTypeDefine(BaseFileType type)
        {
            // Stays null unless one of the cases below assigns it, so this starts out as the
            // result for any unlisted type.
            IFileTypeDefine fileTypeDefine = null;

            switch (type)
            {
                case BaseFileType.TrendData:
                    fileTypeDefine = new FileTypeDefineTrendData();
                    break;
                case BaseFileType.AlarmData:
                    fileTypeDefine = new FileTypeDefineAlarmData();
                    break;
                case BaseFileType.DataLog:
                    fileTypeDefine = new FileTypeDefineDataLog();
                    break;
                case BaseFileType.AlarmLog:
                    fileTypeDefine = new FileTypeDefineAlarmLog();
                    break;
                case BaseFileType.AlarmLogEx:
                    fileTypeDefine = new FileTypeDefineAlarmLogEx();
                    break;
                case BaseFileType.Recipe:
                    fileTypeDefine = new FileTypeDefineRecipe();
                    break;
                case BaseFileType.RecipeEx:
                    fileTypeDefine = new FileTypeDefineRecipeEx();
                    break;
                case BaseFileType.OperationLog:
                    fileTypeDefine = new FileTypeDefineOperationLog();
                    break;
                case BaseFileType.DataLogging:
                    fileTypeDefine = new FileTypeDefineDataLogging();
                    break;
                case BaseFileType.EventLogging:
                    fileTypeDefine = new FileTypeDefineEventLogging();
                    break;
                case BaseFileType.LoggingData:
                    // LoggingData is handled by the Spu-prefixed definition class, not by a class
                    // named after the enum value.
                    fileTypeDefine = new FileTypeDefineSpuLoggingData();
                    break;
                case BaseFileType.DBTrendData:
                    fileTypeDefine = new FileTypeDefineDbTrendData();
                    break;
                case BaseFileType.DBEventData:
                    fileTypeDefine = new FileTypeDefineDbEventData();
                    break;
            }
            // The result is null for a type that has no case.
            return fileTypeDefine;
        }
    }
}
