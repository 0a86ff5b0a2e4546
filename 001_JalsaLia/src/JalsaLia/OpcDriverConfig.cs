/*
 * Holds the settings for reaching an OPC server on top of the shared DriverConfig base: classic
 * OPC ProgID, host, client name, tag delimiter and a list of import node paths, plus the OPC UA
 * endpoint, security policy and mode, and login data. The import list is created with the object
 * and only grows through AddImportPath or through the list that ImportPathList hands out. OPC UA
 * login starts as anonymous, with an empty user name and password, so both read as "" rather than
 * null until set.
 */
using System.Collections;
using System.Windows.Forms;

namespace Talsaro.App.Common
{
    /// <summary>
    /// OPC設定クラス
    /// </summary>
    public class OpcDriverConfig : DriverConfig
    {
        /// <summary>
        /// OPC-ProgID
        /// </summary>
        private string opcProgid;
        public string OpcProgid
        {
            get { return opcProgid; }
            set { opcProgid = value; }
        }
        /// <summary>
        /// OPCサーバが動作しているPC名またはホスト名
        /// </summary>
        private string opcHost;
        public string OpcHost
        {
            get { return opcHost; }
            set { opcHost = value; }
        }
        /// <summary>
        /// OPCクラアント名
        /// </summary>
        private string opcClientName;
        public string OpcClientName
        {
            get { return opcClientName; }
            set { opcClientName = value; }
        }

        /// <summary>
        /// インポートノードリストを取得
        /// </summary>
        private System.Collections.ArrayList importPathList = new System.Collections.ArrayList();
        public System.Collections.ArrayList ImportPathList
        {
            // Hands out the list itself, not a copy, so callers can add or remove paths through
            // it. There is no setter, and the field is only assigned when the object is created.
            get { return this.importPathList; }
        }
        /// <summary>
        /// インポートノードを追加
        /// </summary>
        /// <param name="importNodePath"></param>
        public void AddImportPath(string importNodePath)
        {
            // Appends in order with no duplicate or null check; ArrayList keeps duplicates and
            // accepts null.
            importPathList.Add(importNodePath);
        }

        /// <summary>
        /// OPCフラットアドレス区切り文字
        /// </summary>
        private string opcTagDelim;
        public string OpcTagDelim
        {
            get { return opcTagDelim; }
            // Starts as null, unlike the OPC UA user name and password.
            set { opcTagDelim = value; }
        }

        private string opcUaEndpoint;
        /// <summary>
        /// OPC UAのエンドポイント
        /// </summary>
        public string OpcUaEndpoint
        {
            get { return opcUaEndpoint; }
            set { opcUaEndpoint = value; }
        }

        private int opcUaSecurityPolicy;
        /// <summary>
        /// OPC UAのセキュリティポリシー
        /// </summary>
        public int OpcUaSecurityPolicy
        {
            // Policy and mode are plain int codes; this class neither maps them to names nor
            // checks that the pair fits together.
            get { return opcUaSecurityPolicy; }
            set { opcUaSecurityPolicy = value; }
        }

        private int opcUaSecurityMode;
        /// <summary>
        /// OPC UAのセキュリティモード
        /// </summary>
        public int OpcUaSecurityMode
        {
            get { return opcUaSecurityMode; }
            set { opcUaSecurityMode = value; }
        }

        /// <summary>
        /// 匿名認証かどうかのフラグ
        /// </summary>
        private bool opcUaIsAnonymous = true;
        public bool OpcUaIsAnonymous
        {
            // Defaults to true; the user name and password are still stored while it is true, and
            // changing it does not clear them.
            get { return opcUaIsAnonymous; }
            set { opcUaIsAnonymous = value; }
        }

        /// <summary>
        /// OPC UAユーザID
        /// </summary>
        private string opcUaUserName = "";
        public string OpcUaUserName
        {
            get { return opcUaUserName; }
            set { opcUaUserName = value; }
        }

        /// <summary>
        /// OPC UAパスワード
        /// </summary>
        private string opcUaPassword = "";
        public string OpcUaPassword
        {
            get { return opcUaPassword; }
            set { opcUaPassword = value; }
        }
    }
}
