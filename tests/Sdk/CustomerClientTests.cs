using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using log4net;
using log4net.Appender;
using log4net.Config;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

// These tests, and the members' ones in tests/Members, point the program's ApiUrlPrefix setting at
// their own listener, so they run in one class, one after the other, and in one collection with the
// other classes that set it.
[Collection("ApiUrlPrefix")]
public partial class CustomerClientTests
{
    /// <summary>
    /// A listener on a free port of 127.0.0.1 that answers one request; ApiUrlPrefix points at it.
    /// </summary>
    internal sealed class OneRequestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Task served;
        public string Path;
        public string Body;

        public OneRequestServer(int status, string reply)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            AppConfigHelper.WriteSetting("ApiUrlPrefix", "http://127.0.0.1:" + port + "/api/");
            ConfigurationManager.RefreshSection("appSettings");
            served = Task.Run(() =>
            {
                HttpListenerContext context = listener.GetContext();
                Path = context.Request.Url.AbsolutePath;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    Body = reader.ReadToEnd();
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            });
        }

        public void Dispose()
        {
            served.Wait(TimeSpan.FromSeconds(10));
            listener.Close();
        }
    }

    [Fact]
    public void GetCustomerSendsTheSessionLoginAndNumberAndReadsTheMember()
    {
        AppSession.GetInstance().Username = "shop1";
        AppSession.GetInstance().Password = "secret";
        OneRequestServer server;
        Dortetia.Pos.App.Sdk.Response.Customer.CustomerGetResponse response;
        using (server = new OneRequestServer(200,
            "{\"successed\":true,\"msg\":\"ok\",\"sdkCustomer\":{\"id\":7,\"number\":\"M001\",\"name\":\"Li Lei\"}}"))
        {
            response = CustomerClient.GetInstance().GetCustomer("M001");
        }

        Assert.Equal("/api/na.sdk.customer.get", server.Path);
        JObject sent = JObject.Parse(server.Body);
        Assert.Equal("shop1", (string)sent["username"]);
        Assert.Equal("secret", (string)sent["password"]);
        Assert.Equal("M001", (string)sent["number"]);
        Assert.True(response.Successed);
        Assert.Equal(7, response.SdkCustomer.Id);
        Assert.Equal("Li Lei", response.SdkCustomer.Name);
    }

    [Fact]
    public void AServerErrorOrABadReplyIsLoggedAndRethrown()
    {
        MemoryAppender log = new MemoryAppender();
        BasicConfigurator.Configure(LogManager.GetRepository(typeof(ApiClient).Assembly), log);

        using (new OneRequestServer(500, "failed"))
        {
            Assert.Throws<WebException>(() => CustomerClient.GetInstance().GetCustomer("M001"));
        }
        using (new OneRequestServer(200, "<html>not json</html>"))
        {
            Assert.Throws<JsonReaderException>(() => CustomerClient.GetInstance().GetCustomers("Li"));
        }
        Assert.Equal(2, log.GetEvents().Count(e => e.LoggerName == typeof(ApiClient).FullName && e.Level == log4net.Core.Level.Error));
    }
}
