using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

/// <summary>
/// 本机网络信息
/// </summary>
sealed class ProcessRunner2
{
    /// <summary>
    /// True when a network connection other than loopback is up.
    /// </summary>
    public static bool IsInternetConnect()
    {
        return NetworkInterface.GetIsNetworkAvailable();
    }

    /// <summary>
    /// The first IPv4 address of this machine, or an empty string when it has none.
    /// </summary>
    public static string GetMachineIP()
    {
        foreach (IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
        {
            if (address.AddressFamily == AddressFamily.InterNetwork)
            {
                return address.ToString();
            }
        }
        return String.Empty;
    }
}
