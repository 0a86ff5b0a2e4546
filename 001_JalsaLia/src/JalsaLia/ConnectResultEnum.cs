namespace Talsaro.App.Common
{
    /// <summary>
    /// 接続可否の結果 (INetworkCommand.CanConnect)
    /// </summary>
    public enum ConnectResultEnum
    {
        OK = 0,
        NG = -1,
    }
}
