/*
 * Sends printer command bytes, built by EscPosCommands, to USB printers through UsbOperation, and
 * turns marked-up text into such bytes. Each send path calls FindUSBPrinter, then walks every
 * found port, and for each port that LinkUSB opens it writes and closes, so the same bytes go to
 * every printer that connects. Text is split into pieces and each piece is checked against three
 * patterns. Groups from two of them are written between fixed byte sequences, while groups from
 * the third are looked up as image keys in the DownloadItem list the instance holds. Unmatched
 * text is encoded with the configured encoding.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using libUsbContorl;

internal sealed class UsbPrinter : PrinterBase
{
    /// <summary>
    /// Each method finds the printers again before sending, so no port stays open between calls.
    /// </summary>
    private UsbOperation usbOperation;
    private string encodingName;
    private List<DownloadItem> items;

    /// <summary>
    /// A null image list becomes an empty one, so the image lookup in BuildContent never sees null.
    /// The encoding name is passed to Encoding.GetEncoding every time text is encoded.
    /// </summary>
    public UsbPrinter(List<DownloadItem> images = null, string charEncoding = "GB18030")
    {
        this.SetItems((images == null) ? new List<DownloadItem>() : images);
        this.SetEncodingName(charEncoding);
        this.usbOperation = new UsbOperation();
    }

    public string GetEncodingName()
    {
        return this.encodingName;
    }

    public void SetEncodingName(string value)
    {
        this.encodingName = value;
    }

    public List<DownloadItem> GetItems()
    {
        return this.items;
    }

    public void SetItems(List<DownloadItem> value)
    {
        this.items = value;
    }

    private void SendData(byte[] vData)
    {
        this.usbOperation.SendData2USB(vData, vData.Length);
    }

    /// <summary>
    /// Opens and then closes each port that is found, without sending any data.
    /// </summary>
    public void CheckConnection()
    {
        this.usbOperation.FindUSBPrinter();
        for (int i = 0; i < this.usbOperation.USBPortCount; i++)
        {
            if (this.usbOperation.LinkUSB(i))
            {
                this.usbOperation.CloseUSBPort();
            }
        }
    }

    /// <summary>
    /// Same steps as CheckConnection: connect to each found port and close it, sending nothing.
    /// </summary>
    public void ProbePrinter()
    {
        this.usbOperation.FindUSBPrinter();
        for (int i = 0; i < this.usbOperation.USBPortCount; i++)
        {
            if (this.usbOperation.LinkUSB(i))
            {
                this.usbOperation.CloseUSBPort();
            }
        }
    }

    public void OpenDrawer()
    {
        this.usbOperation.FindUSBPrinter();
        for (int i = 0; i < this.usbOperation.USBPortCount; i++)
        {
            if (this.usbOperation.LinkUSB(i))
            {
                this.SendData(EscPosCommands.OpenCashDrawer());
                this.usbOperation.CloseUSBPort();
            }
        }
    }

    /// <summary>
    /// Sends only the cash drawer command; no test text is printed.
    /// </summary>
    public override void PrintTest()
    {
        this.OpenDrawer();
    }

    public void CutPaper()
    {
        this.PrintBytes(EscPosCommands.FeedAndCut());
    }

    public void PrintOnce()
    {
        this.PrintCommand(1);
    }

    /// <summary>
    /// Sends only the line-feed command for feedRows to every port that connects.
    /// </summary>
    public void PrintCommand(int feedRows)
    {
        this.usbOperation.FindUSBPrinter();
        for (int i = 0; i < this.usbOperation.USBPortCount; i++)
        {
            if (this.usbOperation.LinkUSB(i))
            {
                this.SendData(EscPosCommands.FeedLines(feedRows));
                this.usbOperation.CloseUSBPort();
            }
        }
    }

    /// <summary>
    /// Feeds one row before the content, while PrintRaw feeds none.
    /// </summary>
    public void PrintText(string content)
    {
        this.PrintTextLines(content, 1);
    }

    public void PrintRaw(string content)
    {
        this.PrintTextLines(content, 0);
    }

    public void PrintTextLines(string content, int feedRows)
    {
        this.PrintFormattedLines(content, 1, feedRows);
    }

    /// <summary>
    /// The content is built repeat times back to back, then the initialize and feed-and-cut
    /// sequences are appended once and everything goes out in one PrintBytes call. With repeat 2
    /// the content prints twice followed by one cut, and with repeat 0 only the initialize and cut
    /// bytes are sent.
    /// </summary>
    public void PrintFormattedLines(string content, int repeat, int feedRows)
    {
        byte[] buffer = new byte[0];
        for (int i = 0; i < repeat; i++)
        {
            buffer = EscPosCommands.Concat(buffer, this.BuildContent(content, feedRows));
        }
        buffer = EscPosCommands.Concat(buffer, EscPosCommands.InitializePrinter());
        buffer = EscPosCommands.Concat(buffer, EscPosCommands.FeedAndCut());
        this.PrintBytes(buffer);
    }

    private byte[] BuildContent(string content, int feedRows)
    {
        byte[] buffer = new byte[0];
        // Splitting with StringSplitOptions.None keeps empty pieces, and each of them still gets
        // the line feed at the end of the loop.
        string[] delimiter = new string[] { StringTable.edr(-922845059), StringTable.edr(-922845078), StringTable.edr(-922845166) };
        string[] strArray2 = content.Split(delimiter, StringSplitOptions.None);
        // These two fixed sequences are written before and after the group text of each match from
        // the first two patterns.
        byte[] buffer2 = new byte[] { 0x1b, 0x61, 1, 0x1b, 0x21, 0x30, 0x1c, 0x57, 1 };
        byte[] buffer3 = new byte[] { 0x1b, 0x61, 0, 0x1b, 0x21, 0, 0x1c, 0x57, 0 };
        // The leading feed rows are added once, before the first piece.
        if (feedRows > 0)
        {
            buffer = EscPosCommands.Concat(buffer, EscPosCommands.FeedLines(feedRows));
        }
        foreach (string str in strArray2)
        {
            bool flag = false;
            // Each piece is tested against all three patterns independently, so one piece can
            // produce output from more than one of them.
            Match match = Regex.Match(str, StringTable.edr(-922844476));
            if ((match != null) && match.Success)
            {
                GroupCollection groups = match.Groups;
                buffer = EscPosCommands.Concat(buffer, buffer2);
                for (int i = 1; i < groups.Count; i++)
                {
                    // Groups from index 1 are encoded one after another with no separator. Group
                    // 0, the whole match, is skipped.
                    string x = groups[i].Value?.ToString();
                    buffer = EscPosCommands.Concat(buffer, Encoding.GetEncoding(this.GetEncodingName()).GetBytes(x));
                }
                buffer = EscPosCommands.Concat(buffer, buffer3);
                // A matched piece gets this line feed in addition to the one added after every
                // piece.
                buffer = EscPosCommands.Concat(buffer, EscPosCommands.FeedLine());
                flag = true;
            }
            match = Regex.Match(str, StringTable.edr(-922844424));
            if ((match != null) && match.Success)
            {
                GroupCollection gc = match.Groups;
                buffer = EscPosCommands.Concat(buffer, buffer2);
                for (int i = 1; i < gc.Count; i++)
                {
                    string x = gc[i].Value?.ToString();
                    buffer = EscPosCommands.Concat(buffer, Encoding.GetEncoding(this.GetEncodingName()).GetBytes(x));
                }
                buffer = EscPosCommands.Concat(buffer, buffer3);
                buffer = EscPosCommands.Concat(buffer, EscPosCommands.FeedLine());
                flag = true;
            }
            match = Regex.Match(str, StringTable.edr(-922844458));
            if ((match != null) && match.Success)
            {
                GroupCollection imageGroups = match.Groups;
                for (int i = 1; i < imageGroups.Count; i++)
                {
                    // A group matches an item only when its text equals "image:" plus the item's
                    // BusinessId. An unknown key, a blank path or a missing file is skipped without
                    // error.
                    DownloadItem item = this.GetItems().FirstOrDefault(x => imageGroups[i].Value.Equals($@"image:{x.BusinessId}"));
                    if ((item != null) && !string.IsNullOrWhiteSpace(item.Path))
                    {
                        string path = Path.Combine(new string[] { item.Path });
                        if (File.Exists(path))
                        {
                            // The file is loaded and rasterized by EscPosCommands before being
                            // appended.
                            buffer = EscPosCommands.Concat(buffer, EscPosCommands.RasterizeImage(Image.FromFile(path)));
                        }
                    }
                }
                flag = true;
            }
            // Only a piece that matched none of the three patterns is sent as plain encoded text.
            if (!flag)
            {
                buffer = EscPosCommands.Concat(buffer, Encoding.GetEncoding(this.GetEncodingName()).GetBytes(str));
            }
            buffer = EscPosCommands.Concat(buffer, EscPosCommands.FeedLine());
        }
        return buffer;
    }

    /// <summary>
    /// If USBPortCount is zero after FindUSBPrinter, the loop does not run and the data is dropped
    /// without error.
    /// </summary>
    public void PrintBytes(byte[] data)
    {
        this.usbOperation.FindUSBPrinter();
        for (int i = 0; i < this.usbOperation.USBPortCount; i++)
        {
            if (this.usbOperation.LinkUSB(i))
            {
                this.SendData(data);
                this.usbOperation.CloseUSBPort();
            }
        }
    }

    /// <summary>
    /// Rasterizes the image through EscPosCommands and sends the result to every connected port.
    /// </summary>
    public void PrintImage(Image image)
    {
        this.PrintBytes(EscPosCommands.RasterizeImage(image));
    }

    public void PrintBitmap(Bitmap bitmap)
    {
        this.PrintBytes(EscPosCommands.RasterizeBitmap(bitmap));
    }
}
