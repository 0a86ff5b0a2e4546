/*
 * Describes one table column: its name, SQL data type, an optional size in ArrayNum, and
 * primary-key and not-null flags. CreateTableSQL reads the name, type and size.
 */
namespace Talsaro.App.Common
{
    public class ColumnInfo
    {
        private string name = string.Empty;
        private string datatype = string.Empty;

        private bool isprimary = false;
        private bool isnotnull = false;

        /// <summary>
        /// 0 means no size suffix; any other value is written in parentheses after the type.
        /// </summary>
        private int arrayNum = 0;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string DataType
        {
            get { return datatype; }
            set { datatype = value; }
        }
        public int ArrayNum
        {
            get { return arrayNum; }
            set { arrayNum = value; }
        }

        public bool IsPrimary
        {
            get { return isprimary; }
            set { isprimary = value; }
        }
        public bool IsNotNull
        {
            get { return isnotnull; }
            set { isnotnull = value; }
        }
    }
}
