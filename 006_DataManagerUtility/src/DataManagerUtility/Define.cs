/*
 * Shared compile-time constants for the data manager. They cover XML element and attribute names
 * for jobs, hosts, drives, data types and database settings, and file names and paths for the
 * plugin and item-name definitions. They also hold enum ranges, combo-box index values and regular
 * expressions for accepted database versions. The class holds no state or behaviour, so editing a
 * string here changes the name that any code using it will match or write.
 */
namespace Talsaro.App.DataManagerUtility
{
    public class Define
    {
        // ヘッダ情報
        public const string ID_ATTR = "id";
        /// <summary>
        /// XML names are case-sensitive, so each string must match the document exactly, including
        /// the mixed-case ones such as localPath and uploadFile. Some strings appear under two
        /// constants, e.g. "createdate" as both CREATEDATE_ATTR and CREATEDATE_TAG.
        /// </summary>
        public const string TYPE_ATTR = "type";
        public const string ICON_ATTR = "icon";
        public const string STARTDATE_ATTR = "startdate";
        public const string CREATEDATE_ATTR = "createdate";
        public const string UPDATE_ATTR = "update";
        public const string INTERVAL_ATTR = "interval";
        public const string INTERVALUNIT_ATTR = "intervalunit";
        public const string NAME_ATTR = "name";
        public const string DEL_ATTR = "del";
        public const string CODE_ATTR = "code";
        public const string CONVERT_ATTR = "convert";
        public const string IMAGE_ATTR = "image";
        public const string EXIST_ATTR = "exist";
        public const string DATA_ATTR = "data";
        public const string AUTH_USER_ID_ATTR = "userid";
        public const string AUTH_PASSWORD_ATTR = "password";
        public const string PATH_ATTR = "path";
        public const string LOCAL_PATH_ATTR = "localPath";
        public const string PORTNO_INVISIBLE_ATTR = "invisible";
        public const string DB_DATATYPE_TABLE_ATTR = "dbtablename";
        public const string DB_DATATYPE_DATE_COL_NAME_ATTR = "dbdatecolname";
        public const string DB_DATATYPE_MSEC_ORLESS_UNIT = "dbmsecorlessunit";
        public const string DB_DATATYPE_MSEC_ORLESS_COL_NAME_ATTR = "dbmsecorlesscolname";
        public const string DB_TYPE_ATTR = "dbtype";
        public const string NEW_NAME_ATTR = "newname";
        public const string DRIVES_TAG = "drives";
        public const string JOBS_TAG = "jobs";
        public const string JOB_TAG = "job";
        public const string HOST_TAG = "host";
        public const string DATATYPE_TAG = "datatype";
        public const string DATATYPES_TAG = "datatypes";
        public const string DRIVE_TAG = "drive";
        public const string PORTNO_TAG = "portno";
        public const string CREATEDATE_TAG = "createdate";
        public const string GETFOLDERPATH_TAG = "getfolderpath";
        public const string JOBINFO_TAG = "jobinfo";
        public const string PLUGINTYPE_TAG = "plugintype";
        public const string PRODUCT_TAG = "product";
        public const string DISPNAME_TAG = "dispname";
        public const string AUTH_TAG = "auth";
        public const string UPLOADFILE_TAG = "uploadFile";
        public const string DBPRODUCT_TAG = "dbproduct";
        public const string AUTHMODE_TAG = "authmode";
        public const string DBNAME_TAG = "dbname";
        public const string FIELD_TAG = "field";

        // 枚举定義値
        public enum JOBINFO_TYPE {
            /// <summary>
            /// MIN_VAL and MAX_VAL alias the first and last members, here 0 and 1, giving the
            /// inclusive bounds of the valid range. A member added after IMMEDIATE needs MAX_VAL
            /// moved onto it.
            /// </summary>
            MIN_VAL     = 0,
            SCHEDULE    = MIN_VAL,
            IMMEDIATE,
            MAX_VAL = IMMEDIATE
        };
        public enum INTERVALUNIT_TYPE {
            /// <summary>
            /// DAY is 0 and WEEK is 1, the same numbers as MIN_VAL and MAX_VAL, so reordering the
            /// members changes the number each name stands for.
            /// </summary>
            MIN_VAL     = 0,
            DAY         = MIN_VAL,
            WEEK,
            MAX_VAL = WEEK
        };
        public enum HOST_CONNECT_RESULT
        {
            /// <summary>
            /// Only success is zero, so a test against OK treats both failure (-1) and cancel (1)
            /// as not connected.
            /// </summary>
            OK = 0,		// 接続OK(正常終了)
            NG = -1,	// 接続に失敗(異常終了)
            CANCEL = 1,	// 接続がキャンセルされた(キャンセル)
        }

        // 定義ファイル
        public const string PROJECTDEFINE_TAG = "projectdef";
        public const string MYDB_TAG = "myDB";
        /// <summary>
        /// Project definition names use PascalCase (Name, Provider, UserID), unlike the lowercase
        /// header names above, and must match that case exactly.
        /// </summary>
        public const string MYDB_NAME_TAG = "Name";
        public const string MYDB_PROVIDER_TAG = "Provider";
        public const string MYDB_PERSISTSECURITYINFO_TAG = "PersistSecurityInfo";
        public const string MYDB_USERID_TAG = "UserID";
        public const string MYDB_PASSWORD_TAG = "Password";
        public const string MYDB_DATASOURCE_TAG = "DataSource";
        public const string MYDB_INITIALCATALOG_TAG = "InitialCatalog";
        public const string MYDB_TYPE_ATTR = "Type";
        public const string MYDB_VERSION_ATTR = "Version";
        public const string MYDB_ENABLED_ATTR = "Enabled";
        public const string STRING_TAG = "string";
        public const string RESOURCES_TAG = "resources";
        /// <summary>
        /// Plugin and item-name definitions each come as a pair of files, one per language suffix
        /// (_ja, _en).
        /// </summary>
        public const string PLUGIN_XML_NAME_JP = "plugin_ja.xml";
        public const string PLUGIN_XML_NAME_EN = "plugin_en.xml";
        /// <summary>
        /// Starts with a separator and steps up one directory with "..", so it only forms a usable
        /// path when appended to a directory.
        /// </summary>
        public const string PLUGIN_INSTALL_PATH = "/../plugin/";
        public const string ITEM_NAME_FILE_NAME_JP = "ItemNameList_ja.xml";
        public const string ITEM_NAME_FILE_NAME_EN = "ItemNameList_en.xml";

        // 日時の文字列フォーマット
        // 例) 2014/09/19 00:20:29.683
        public const string DATE_TIME_FORMAT = "yyyy/MM/dd HH:mm:ss.fff";

        // 標準データファイルエラー出力時のエラーファイルの拡張子
        public const string DATA_FILE_EXTENSION_DAT = ".dat";
        public const string DATA_FILE_EXTENSION_ERR = ".err";

        // ツールメニューで設定されている既定値
        // DB製品
        public const int DB_PRODUCT_CMB_ITEM_VALUE_ORA = 0;
        public const int DB_PRODUCT_CMB_ITEM_VALUE_SQL = 1;
        // 認証設定
        public const int AUTHMODE_CMB_ITEM_VALUE_WIN = 0;
        public const int AUTHMODE_CMB_ITEM_VALUE_SQL = 1;

        public const string DATA_TYPE_EXCLUDED_JA = "対象外";
        public const string DATA_TYPE_EXCLUDED_EN = "Excluded";

        // XMLタグ名
        public const string DBID_ATTR = "dbid";
        public const string VALUE_ATTR = "value";

        //正規表現：適合DB製品とバージョン
        public const string REGEX_KEY_OF_TARGET_VERSION_ORACLE = "1[0-1]\\.2\\.[0-9]*\\.[0-9]*\\.[0-9]*";
        /// <summary>
        /// The Oracle pattern above is not anchored and matches anywhere in the text: 10 or 11,
        /// then ".2.", then three dot-separated digit runs, e.g. "11.2.0.4.0". This one is anchored
        /// at the start, so "15.0.2000" matches while "9.0" and "100.1" do not.
        /// </summary>
        public const string REGEX_KEY_OF_TARGET_VERSION_SQLSERVER = @"^1[0-9]\.";

        // サーバ設定画面
        // [DB製品]コンボボックス
        public const int SERVER_SETTING_DB_PRODUCT_ORACLE = 0;
        public const int SERVER_SETTING_DB_PRODUCT_SQLSERVER = 1;
        // [認証情報-DB接続時の認証モード]コンボボックス
        public const int SERVER_SETTING_DB_AUTHMODE_WINDOWS = 0;   // Windows認証
        public const int SERVER_SETTING_DB_AUTHMODE_SQLSERVER = 1; // SQLServer認証

        /// <summary>
        /// Name and Type give the same product in different case ("Oracle" vs "ORACLE"). Provider
        /// holds the ADO.NET client namespace for that product.
        /// </summary>
        public const string MYDB_NAME_VAL_ORACLE = "Oracle";
        public const string MYDB_NAME_VAL_SQLSERVER = "SQLServer";
        public const string MYDB_TYPE_VAL_ORACLE = "ORACLE";
        public const string MYDB_TYPE_VAL_SQLSERVER = "SQLSERVER";
        public const string MYDB_PROVIDER_VAL_ORACLE = "System.Data.OracleClient";
        public const string MYDB_PROVIDER_VAL_SQLSERVER = "System.Data.SqlClient";
    }
}
