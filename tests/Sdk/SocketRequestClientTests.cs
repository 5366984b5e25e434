using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Dortetia.Pos.App.Sdk.Net.Param;
using Dortetia.Pos.App.Sdk.Net.Request.Notification;
using Dortetia.Pos.App.Sdk.Net.Response.Notification;
using Newtonsoft.Json.Linq;
using Xunit;

public class SocketRequestClientTests
{
    /// <summary>
    /// The notification poll: the NotificationHost setting points the client at a listener on
    /// 127.0.0.1, port 8092 as the code names it. Each frame is a big-endian length and UTF-8 JSON.
    /// </summary>
    [Fact]
    public void SendRequestFramesTheQueryAndReadsTheNotification()
    {
        TcpListener server = new TcpListener(IPAddress.Loopback, 8092);
        server.Start();
        string sent = null;
        Task serving = Task.Run(() =>
        {
            using (TcpClient connection = server.AcceptTcpClient())
            {
                NetworkStream stream = connection.GetStream();
                byte[] length = new byte[4];
                stream.ReadExactly(length, 0, 4);
                byte[] body = new byte[IPAddress.NetworkToHostOrder(BitConverter.ToInt32(length, 0))];
                stream.ReadExactly(body, 0, body.Length);
                sent = Encoding.UTF8.GetString(body);
                byte[] reply = Encoding.UTF8.GetBytes("{\"Successed\":true,\"Notification\":{\"MsgType\":3,\"Json\":\"{}\",\"NextQueryTime\":\"2024-05-01 10:00:00\"}}");
                stream.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(reply.Length)), 0, 4);
                stream.Write(reply, 0, reply.Length);
            }
        });

        NotificationRequest request = new NotificationRequest("notification.get",
            new NotificationRequestParam("shop1", "secret", "2024-05-01 09:00:00"), "PC-01", "1.0.0.0");
        NotificationResponse response = new SocketRequestClient(new CancellationTokenSource()).SendRequest<NotificationResponse>(request);
        serving.Wait(TimeSpan.FromSeconds(10));
        server.Stop();

        JObject query = JObject.Parse(sent);
        Assert.Equal("notification.get", (string)query["Method"]);
        Assert.Equal("shop1", (string)query["Param"]["Username"]);
        Assert.Equal("2024-05-01 09:00:00", (string)query["Param"]["SyncDatetime"]);
        Assert.Equal("PC-01", (string)query["MachineIdentification"]);
        Assert.True(response.Successed);
        Assert.Equal(Notification.MSG_TYPE_SYNC, response.Notification.MsgType);
        Assert.Equal("2024-05-01 10:00:00", response.Notification.NextQueryTime);
    }
}
