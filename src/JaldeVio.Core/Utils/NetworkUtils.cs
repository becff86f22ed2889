using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace JaldeVio.Core.Utils
{
    public static class NetworkUtils
    {
        /// <summary>
        /// The first IPv4 address of this host, or an empty string when it has none.
        /// </summary>
        public static string GetLocalIPAddress()
        {
            return Dns.GetHostEntry(Dns.GetHostName()).AddressList
                .FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork)?.ToString() ?? string.Empty;
        }
    }
}
