/*
 * Immutable record of one change entry: the camera IP and port to match, and the new IP, port,
 * subnet and gateway to write. All six values are strings set once by the constructor and exposed
 * only through getters.
 */
namespace Talsaro.App.Common
{
    /// <summary>
    /// ネカロク情報
    /// </summary>
    public class ChangeNecarokuInfo
    {
        private string _targetIp;

        /// <summary>
        /// When this is null or empty, ChangeNecaroku.GetNecarokuInfo matches on IP alone.
        /// Otherwise the port must match as an exact string, so "80" and "080" differ.
        /// </summary>
        private string _targetPort;

        private string _ip;

        /// <summary>
        /// VideoUtil writes this into the INI port keys as it is, with no number parsing.
        /// </summary>
        private string _port;

        private string _subnet;

        private string _gateway;

        /// <summary>
        /// カメラの変更対象ＩＰアドレスを含める
        /// </summary>
        public string TargetIp
        {
            get { return _targetIp; }
        }

        /// <summary>
        /// カメラの変更対象ポートアドレスを含める
        /// </summary>
        public string TargetPort
        {
            get { return _targetPort; }
        }

        public string Ip
        {
            get { return _ip; }
        }

        public string Port
        {
            get { return _port; }
        }

        public string Subnet
        {
            get { return _subnet; }
        }

        public string Gateway
        {
            get { return _gateway; }
        }

        /// <summary>
        /// コンストラクター。
        /// </summary>
        /// <param name="targetIp">対象のIPアドレス。</param>
        /// <param name="targetPort">対象のポートアドレス。
        /// 空文字ならば、IPアドレスのみを対象とする。</param>
        /// <param name="ip">変更後IP。</param>
        /// <param name="port">変更後のポート。</param>
        /// <param name="subnet">変更後サブネット。</param>
        /// <param name="gateway">変更後のゲートウェイ。</param>
        public ChangeNecarokuInfo(string targetIp,
                                  string targetPort,                           
                                  string ip, 
                                  string port, 
                                  string subnet, 
                                  string gateway)
        {
            // Values are stored as passed, without trimming or validation, and null stays null.
            _targetIp = targetIp;
            _targetPort = targetPort;
            _ip = ip;
            _port = port;
            _subnet = subnet;
            _gateway = gateway;
        }
    }
}
