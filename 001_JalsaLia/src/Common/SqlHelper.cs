/*
 * Builds the text of a SQL Server CREATE TABLE script, preceded by a USE statement, from a
 * database name, a table name and a list of column descriptions. The text is returned and not run
 * here. Every identifier is wrapped in square brackets after its closing brackets are escaped.
 */
using System;
using Talsaro.Utility.Log;


using System.Data.SqlClient;
using System.Collections.Generic;

namespace Talsaro.App.Common
{
    public class SqlHelper
    {
        /// <summary>
        /// The private constructor leaves only the static members usable.
        /// </summary>
        private SqlHelper()
        {

        }

        /// <summary>
        /// Doubles every closing bracket so a name containing ] stays inside its bracket quoting,
        /// e.g. a]b becomes [a]]b].
        /// </summary>
        private static string EscapeIdentifier(string identifier)
        {
            return identifier.Replace("]", "]]");
        }

        public static string CreateTableSQL(string databaseName, string tableName, List<ColumnInfo> columnInfoList)
        {
            String sColumns = "";

            string sSql = "";

            #region Sql Identifier
            sSql = string.Format("USE [{0}]", EscapeIdentifier(databaseName.Trim())) + Environment.NewLine;

            sSql = sSql + string.Format("CREATE TABLE [{0}](", EscapeIdentifier(tableName.Trim())) + Environment.NewLine;

            foreach (ColumnInfo columnInfo in columnInfoList)
            {
                // A comma and line break go before every column but the first, so the list ends
                // without a trailing comma.
                if (!string.IsNullOrEmpty(sColumns))
                {
                    sColumns = sColumns + "," + Environment.NewLine;
                }

                // The data type is bracketed like an identifier, and a nonzero ArrayNum is
                // appended as a size: name Code, type nvarchar and ArrayNum 20 give [Code]
                // [nvarchar](20).
                sColumns += string.Format("\t [{0}] [{1}]", EscapeIdentifier(columnInfo.Name.Trim()), EscapeIdentifier(columnInfo.DataType.Trim()));
                sColumns += columnInfo.ArrayNum == 0 ? "" : string.Format("({0})", columnInfo.ArrayNum);
            }
            sSql = sSql + sColumns + Environment.NewLine + "\t)";


            return sSql;
            #endregion
        }
    }
}
