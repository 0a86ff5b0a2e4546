/*
 * Describes GOT recipe Ex files: the product is GOT, the resource type is "RecipeEx", and column
 * codes 280–285 have fixed CSV labels.
 */
namespace Talsaro.App.DataManagerTypes.FileTypeDefine
{
    public class FileTypeDefineRecipeEx : AbstractFileTypeDefineRecipe
    {
        public FileTypeDefineRecipeEx()
        {
        }

        #region インタフェース
        public override LoggingProduct GetLoggingProduct()
        {
            return LoggingProduct.GOT;
        }

        public override string GetCsvResourceFileType()
        {
            return BaseFileType.RecipeEx.ToString();
        }

        /// <summary>
        /// Only dataUse matters; codes outside the recipe Ex block return an empty string.
        /// </summary>
        public override string GetCsvDataTypeInfoColumn(ushort dataUse, ushort dataType)
        {
            string result = "";

            switch ((DataUseEnum)dataUse)
            {
                // Row index and size are numeric UWORD columns.
                case DataUseEnum.GOTRecipeExtRowIndex:
                case DataUseEnum.GOTRecipeExtSize:

                    result = "UWORD";
                    break;

                // Comment, type name, display format and device value are all STRING, so the
                // device value is carried as text in this file type.
                case DataUseEnum.GOTRecipeExtDeviceComment:
                case DataUseEnum.GOTRecipeExtDeviceType:
                case DataUseEnum.GOTRecipeExtDispFormat:
                case DataUseEnum.GOTRecipeExtDeviceValue:

                    result = "STRING";
                    break;
                default:
                    break;
            }
            return result;
        }
        #endregion
    }
}
