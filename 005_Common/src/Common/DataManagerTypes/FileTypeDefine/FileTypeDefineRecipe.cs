/*
 * Describes GOT recipe files: the product is GOT, the resource type is "Recipe", and both recipe
 * column codes are labelled STRING.
 */
namespace Talsaro.App.DataManagerTypes.FileTypeDefine
{
    public class FileTypeDefineRecipe : AbstractFileTypeDefineRecipe
    {
        public FileTypeDefineRecipe()
        {
        }

        #region インタフェース
        public override LoggingProduct GetLoggingProduct()
        {
            return LoggingProduct.GOT;
        }

        public override string GetCsvResourceFileType()
        {
            return BaseFileType.Recipe.ToString();
        }

        public override string GetCsvDataTypeInfoColumn(ushort dataUse, ushort dataType)
        {
            string result = "";

            DataUseEnum type = (DataUseEnum)dataUse;

            // There is no default branch, so any code other than 260 and 261 leaves result empty;
            // dataType is never read.
            switch (type)
            {
                case DataUseEnum.GOTRecipeDevice:
                case DataUseEnum.GOTRecipeDeviceValue:

                    result = "STRING";
                    break;
            }

            return result;
        }
        #endregion
    }
}
