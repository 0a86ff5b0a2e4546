/*
 * Returns the local host's name, or the first IPv4 address that DNS lists for a given host name,
 * skipping IPv6 entries and giving null when there is none. A name that DNS cannot resolve throws
 * from Dns.GetHostAddresses instead.
 */
using System.Net;
using System.Net.Sockets;

namespace Talsaro.App.Common
{
    /// <summary>
    /// 自ホストの名前とアドレス（UdpRequestListener.Initialize(server, port) が使う）
    /// </summary>
    public static class HostUtil
    {
        /// <summary>
        /// 自ホスト名
        /// </summary>
        public static string GetHostName()
        {
            return Dns.GetHostName();
        }

        /// <summary>
        /// ホスト名の最初の IPv4 アドレス（無ければ null）
        /// </summary>
        public static IPAddress GetIPv4Address(string hostName)
        {
            foreach (IPAddress address in Dns.GetHostAddresses(hostName))
            {
                if (address.AddressFamily == AddressFamily.InterNetwork)
                {
                    return address;
                }
            }
            return null;
        }
    }
}
