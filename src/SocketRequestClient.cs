/*
 * Sends one request serialized as JSON over TCP and reads back a typed JSON response. Each message
 * in both directions is framed with a 4-byte big-endian length prefix. A new connection is opened
 * when none is connected, and it is closed after every call, whether the call succeeds or fails.
 * Errors are caught and logged, except SocketExceptions with ErrorCode 10053, and the method then
 * returns null.
 */
using Dortetia.Pos.App.Sdk.Net.Request;
using Dortetia.Pos.App.Sdk.Net.Response;
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

sealed class SocketRequestClient
{
    private log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    private TcpClient client;
    private CancellationTokenSource cts;
    /// <summary>
    /// The host comes from the NotificationHost setting, with a fixed fallback when that setting is
    /// absent; the port is fixed.
    /// </summary>
    private string hostName = AppConfigHelper.ReadSetting("NotificationHost") ?? "203.0.113.10";
    private int port = 8092;

    public SocketRequestClient(CancellationTokenSource cts)
    {
        this.cts = cts;
    }
    public T SendRequest<T>(InvocationRequest<T> request) where T : Response
    {
        try
        {
            if (client == null || !client.Connected)
            {
                client = new TcpClient(hostName, port);
                client.Client.Blocking = true;
            }

            string Request = JsonExtensions.ToJson(request);
            byte[] data = System.Text.Encoding.UTF8.GetBytes(Request);

            // The payload length is converted to network byte order so the prefix is sent
            // big-endian. A 300-byte body sends the prefix bytes 00 00 01 2C.
            byte[] header = BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(data.Length));
            client.Client.Send(header, 0, header.Length, SocketFlags.None);
            client.Client.Send(data, 0, data.Length, SocketFlags.None);

            byte[] length = new byte[4];
            client.Client.Receive(length, 4, SocketFlags.None);
            int lengthInt = BitConverter.ToInt32(length, 0);
            lengthInt = System.Net.IPAddress.NetworkToHostOrder(lengthInt);
            // 读取响应数据
            byte[] response = new byte[lengthInt];
            var pos = 0;
            var ret = 0;
            string message = string.Empty;
            // Receive may return fewer bytes than requested, so this loops until lengthInt bytes
            // have arrived. If the peer closes early, only the pos bytes received are decoded.
            while (pos < lengthInt)
            {
                ret = client.Client.Receive(response, pos, lengthInt - pos, SocketFlags.None);
                if (ret <= 0)
                {
                    break;
                }
                pos += ret;
            }
            message = Encoding.UTF8.GetString(response, 0, pos);
            T t = JsonExtensions.FromJson<T>(message);
            client.Close();
            client = null;
            return t;
        }
        catch (Exception e)
        {
            if (!(e is SocketException) || (e as SocketException).ErrorCode != 10053)
            {
                logger.Error(e);
            }
        }
        finally
        {
            try
            {
                if (client != null)
                {
                    client.Close();
                    client = null;
                }
            }
            catch { }
        }
        return null;
    }
}
