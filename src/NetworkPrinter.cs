/*
 * Sends printer command bytes built by EscPosCommands to a network printer over raw TCP, opening a
 * fresh connection for each send. Text printing splits the input into lines and converts each line
 * according to three string-table regex patterns. Two of the patterns wrap captured text in fixed
 * begin and end command sequences, and the third pulls images by name from the image list.
 * Initialize and feed-and-cut commands are appended after all copies. Host, port, encoding and
 * image list are plain settable fields, read at the moment of each send.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

internal sealed class NetworkPrinter : PrinterBase
{
    private string _ip;
    private int _port;
    private string _encodingName;
    private List<DownloadItem> _additionalImages;

    /// <summary>
    /// Defaults are port 9100 and GB18030 text. A null image list is replaced with an empty one, so
    /// image lookups in InnerGetBytes do not start from null.
    /// </summary>
    public NetworkPrinter(string ip, int port = 9100, List<DownloadItem> images = null, string encodingName = "GB18030")
    {
        SetHost(ip);
        SetPort(port);
        SetImages((images == null) ? new List<DownloadItem>() : images);
        SetEncoding(encodingName);
    }

    public string GetHost()
    {
        return _ip;
    }

    public void SetHost(string value)
    {
        _ip = value;
    }

    public int GetPort()
    {
        return _port;
    }

    public void SetPort(int value)
    {
        _port = value;
    }

    public string GetEncoding()
    {
        return _encodingName;
    }

    public void SetEncoding(string value)
    {
        _encodingName = value;
    }

    public List<DownloadItem> GetImages()
    {
        return _additionalImages;
    }

    public void SetImages(List<DownloadItem> value)
    {
        _additionalImages = value;
    }

    public void ClearState()
    {
    }

    public void PrintEmpty()
    {
    }

    public void OpenCashDrawer()
    {
        SendToSocket(EscPosCommands.OpenCashDrawer());
    }

    /// <summary>
    /// The test action sends only the cash-drawer command and prints no text.
    /// </summary>
    public override void PrintTest()
    {
        OpenCashDrawer();
    }

    /// <summary>
    /// 打印空行
    /// </summary>
    public void PrintOnce()
    {
        Print(1);
    }

    public void Print(int lines)
    {
        SendToSocket(EscPosCommands.FeedLines(lines));
    }

    /// <summary>
    /// 打印字符串
    /// </summary> 
    public void Print(string s)
    {
        Print(s, 1);
    }

    public void PrintNoCopies(string s)
    {
        // Print(s, 0) reaches Print(s, 1, 0): one copy, with no blank lines fed before the text.
        Print(s, 0);
    }

    /// <summary>
    /// 打印字符串
    /// </summary> 
    public void Print(string s, int n)
    {
        // n is the number of lines fed before the text, not a copy count; the copy count is fixed
        // at 1.
        Print(s, 1, n);
    }

    public void Print(string s, int copies, int feedLines)
    {
        // All copies are concatenated into one buffer and sent over a single connection. The
        // initialize and feed-and-cut commands are appended once after them, so two copies give
        // one cut, and zero copies send only those two commands.
        byte[] data = new byte[0];
        for (int i = 0; i < copies; i++)
        {
            data = EscPosCommands.Concat(data, InnerGetBytes(s, feedLines));
        }

        data = EscPosCommands.Concat(data, EscPosCommands.InitializePrinter());
        data = EscPosCommands.Concat(data, EscPosCommands.FeedAndCut());

        SendToSocket(data);
    }

    private byte[] InnerGetBytes(string s, int n)
    {
        byte[] data = new byte[0];
        // Empty entries are kept in the split, so each blank line still produces its own line
        // feed.
        string[] lines = s.Split(new string[] { StringTable.GetString(-922845059), StringTable.GetString(-922845078), StringTable.GetString(-922845166) }, StringSplitOptions.None);
        // Each copy starts with n blank lines when n is positive.
        if (n > 0)
        {
            data = EscPosCommands.Concat(data, EscPosCommands.FeedLines(n));
        }
        // Fixed command sequences written before and after the captured groups of the first two
        // patterns.
        var ConstBeginCmd = new byte[] { 0x1b, 0x61, 0x01, 0x1b, 0x21, 0x30, 0x1c, 0x57, 0x01 };
        var ConstEndCmd = new byte[] { 0x1b, 0x61, 0x00, 0x1b, 0x21, 0x00, 0x1c, 0x57, 0x00 };

        foreach (string line in lines)
        {
            bool success = false;

            // The three patterns are tested independently, so a line matching more than one is
            // emitted once per match. A matched text line gets a feed inside its block plus the
            // common feed at the end of the loop.
            Match match = Regex.Match(line, StringTable.GetString(-922844476));
            if (match.Success)
            {
                //文本转换
                GroupCollection group = match.Groups;
                data = EscPosCommands.Concat(data, ConstBeginCmd);
                for (int i = 1; i < group.Count; i++)
                {
                    string value = group[i].Value;
                    data = EscPosCommands.Concat(data, Encoding.GetEncoding(GetEncoding()).GetBytes(value));
                }
                data = EscPosCommands.Concat(data, ConstEndCmd);
                data = EscPosCommands.Concat(data, EscPosCommands.FeedLine());
                success = true;
            }

            match = Regex.Match(line, StringTable.GetString(-922844424));
            if (match.Success)
            {
                //中括号转换
                GroupCollection group = match.Groups;
                data = EscPosCommands.Concat(data, ConstBeginCmd);
                for (int i = 1; i < group.Count; i++)
                {
                    string value = group[i].Value;
                    data = EscPosCommands.Concat(data, Encoding.GetEncoding(GetEncoding()).GetBytes(value));
                }
                data = EscPosCommands.Concat(data, ConstEndCmd);
                data = EscPosCommands.Concat(data, EscPosCommands.FeedLine());
                success = true;
            }

            // Image names come from the capture groups. A name with no entry, a blank path or a
            // missing file is skipped silently, yet success is still set, so the raw line text is
            // not printed.
            match = Regex.Match(line, StringTable.GetString(-922844458));
            if (match.Success)
            {
                var group = match.Groups;
                //添加图片
                for (int i = 1; i < group.Count; i++)
                {
                    var item = GetImages().FirstOrDefault(f => f.Name == group[i].Value);
                    if (item != null && !string.IsNullOrWhiteSpace(item.Path))
                    {
                        // Path.Combine with a single element returns item.Path unchanged.
                        var path = System.IO.Path.Combine(new string[] { item.Path });
                        if (System.IO.File.Exists(path))
                        {
                            data = EscPosCommands.Concat(data, EscPosCommands.RasterizeImage(Image.FromFile(path)));
                        }
                    }
                }

                success = true;
            }

            if (!success)
            {
                data = EscPosCommands.Concat(data, Encoding.GetEncoding(GetEncoding()).GetBytes(line));
            }

            data = EscPosCommands.Concat(data, EscPosCommands.FeedLine());
        }

        return data;
    }

    public void SendToSocket(byte[] data)
    {
        // IPAddress.Parse accepts only a literal address, so a host name throws FormatException.
        // The socket is created for IPv4 only.
        IPEndPoint it = new IPEndPoint(IPAddress.Parse(GetHost()), GetPort());
        Socket st = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        st.Connect(it);
        st.Send(data);
        st.Close();
    }

    /// <summary>
    /// 打印图片
    /// </summary> 
    public void Print(Image b)
    {
        SendToSocket(EscPosCommands.RasterizeImage(b));
    }

    public void Print(Bitmap b)
    {
        SendToSocket(EscPosCommands.RasterizeBitmap(b));
    }

}
