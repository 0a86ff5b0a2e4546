/*
 * Holds connection settings as plain read/write properties with no validation or conversion in any
 * setter. HostName stays null and the numbers stay 0 until assigned. Any agreement between
 * IsDirect, IsCloud, CloudConfig and ProductMode is left to the code that fills and reads the
 * object.
 */
namespace Talsaro.App.Common {
    /// <summary>
    /// 接続設定情報
    /// </summary>
    public class ConnectSettingInfo {
        // 接続先ホスト名
        private string hostName;
        // ポート番号
        private int portNo;
        // タイムアウト時間
        private int timeout;
        // 直接接続フラグ
        private bool isDirect;

        #region プロパティ定義
        public string HostName {
            get {
                return hostName;
            }
            set {
                this.hostName = value;
            }
        }


        public int PortNo {
            get {
                return portNo;
            }
            set {
                portNo = value;
            }
        }


        public int Timeout {
            get {
                return timeout;
            }
            set {
                timeout = value;
            }
        }

        public bool IsDirect {
            get {
                return isDirect;
            }
            set {
                isDirect = value;
            }
        }

        // クラウド接続フラグ
        public bool IsCloud { get; set; }

        // クラウド接続情報
        public CloudConfig CloudConfig { get; set; }

        // 製品モード
        public Define.PRODUCT_MODE ProductMode { get; set; }
        #endregion
    }
}
