using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// The network receipt printer writes ESC/POS bytes to a raw TCP socket: here a listener on a free
/// port of 127.0.0.1 stands in for the printer and keeps what one connection sends.
/// </summary>
public class PrinterTests
{
    private static byte[] Received(Action<NetworkPrinter> print)
    {
        TcpListener printer = new TcpListener(IPAddress.Loopback, 0);
        printer.Start();
        Task<byte[]> reading = Task.Run(() =>
        {
            using (TcpClient connection = printer.AcceptTcpClient())
            using (MemoryStream bytes = new MemoryStream())
            {
                connection.GetStream().CopyTo(bytes);
                return bytes.ToArray();
            }
        });
        print(new NetworkPrinter("127.0.0.1", ((IPEndPoint)printer.LocalEndpoint).Port));
        Assert.True(reading.Wait(TimeSpan.FromSeconds(10)));
        printer.Stop();
        return reading.Result;
    }

    [Fact]
    public void PrintTestKicksTheCashDrawer()
    {
        // PrintService.PrintTestPage calls PrintTest on whichever printer is set up: the drawer
        // button of the sales screen and the end of each checkout.
        byte[] sent = Received(p => ((PrinterBase)p).PrintTest());

        Assert.Equal(new byte[] { 0x1b, 0x70, 0x30, 0x40, 0x00 }, sent);
    }

    [Fact]
    public void AReceiptIsEncodedInGb18030RepeatedPerCopyAndCutOnce()
    {
        byte[] sent = Received(p => p.Print("可乐  2", 2, 1));

        // A Chinese character takes two bytes, like the two columns it fills on the slip.
        byte[] text = { 0xbf, 0xc9, 0xc0, 0xd6, 0x20, 0x20, 0x32 };
        byte[] copy = new byte[] { 0x0a }.Concat(text).Concat(new byte[] { 0x0a }).ToArray();
        byte[] expected = copy.Concat(copy)
            .Concat(new byte[] { 0x1b, 0x40 })
            .Concat(new byte[] { 0x1d, 0x56, 0x42, 0x00 }).ToArray();
        Assert.Equal(expected, sent);
    }
}
