/*
 * Prints plain text through System.Drawing printing, with support for image lines and bold lines.
 * PrintText opens a StringReader on the text and stores it in a field, sets the printer name and
 * copy count, and calls Print. The PrintPage handler PrintImages then pulls lines from that shared
 * reader page by page. It draws images looked up by BusinessId in the image list and switches the
 * body font for bold lines. Paper cutting and the drawer kick bypass this path and go straight to
 * a UsbPrinter on port USB001.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

internal sealed class TextPrinter : PrinterBase
{
    private PrintDocument printDocument;
    private StringReader stringReader;
    private List<DownloadItem> images;
    private Font printFont;
    private string printerName;

    /// <summary>
    /// Initializes a new instance of the TextPrinter class.
    /// </summary>
    /// <param name="pn">
    /// Name of the printer
    /// </param>
    /// <param name="images"></param>
    public TextPrinter(string pn, List<DownloadItem> images = null)
    {
        SetPrinterName(pn);
        // A null image list is replaced by an empty one, so the lookup in PrintImages can run
        // without a null check.
        SetImageLinks(images == null ? new List<DownloadItem>() : images);
        SetBodyFont(new Font("Courier New", 9f));
        printDocument = new PrintDocument();
        // StandardPrintController sends the job without showing a print-progress dialog.
        printDocument.PrintController = new StandardPrintController();
        printDocument.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
    }

    public List<DownloadItem> GetImageLinks()
    {
        return images;
    }

    public void SetImageLinks(List<DownloadItem> value)
    {
        images = value;
    }

    public Font GetBodyFont()
    {
        return printFont;
    }

    public void SetBodyFont(Font value)
    {
        printFont = value;
    }

    public string GetPrinterName()
    {
        return printerName;
    }

    public void SetPrinterName(string value)
    {
        printerName = value;
    }

    public void Reset()
    {
    }

    public void Initialize()
    {
    }

    public void CutPaper()
    {
        UsbPrinter usbPrinter = new UsbPrinter(null, "USB001");
        usbPrinter.CutPaper();
    }

    /// <summary>
    /// Like the cut, the drawer kick goes to the USB001 port.
    /// </summary>
    public override void PrintTest()
    {
        new UsbPrinter(null, "USB001").OpenDrawer();
    }

    public void PrepareText(string text, int main)
    {
    }

    /// <summary>
    /// Prints the text.
    /// </summary>
    /// <param name="text">
    /// File text to print
    /// </param>
    /// <param name="main">
    /// Number of copies
    /// </param>
    /// <param name="number"></param>
    public void PrintText(string text, int main, int number)
    {
        // The reader is stored in the field because PrintImages reads from it, so it must be set
        // before Print runs; it is disposed in finally once printing returns.
        StringReader stringReader = this.stringReader = new StringReader(text);
        try
        {
            if (!string.IsNullOrEmpty(GetPrinterName())){
                printDocument.PrinterSettings.PrinterName = GetPrinterName();
            }
            printDocument.PrinterSettings.Copies = (short)main;
                    // The handler is removed before it is added, so each print calls PrintImages once per page.
                    printDocument.PrintPage -= new PrintPageEventHandler(PrintImages);
                    printDocument.PrintPage += new PrintPageEventHandler(PrintImages);
                    printDocument.Print();
        }
        finally
        {
            if (stringReader != null)
            {
                stringReader.Close();
                stringReader.Dispose();
            }
        }
    }

    private void PrintImages(object sender, PrintPageEventArgs e)
    {
        // top starts at the margin and grows as images and bold lines add height, and each line is
        // placed at top plus count line heights.
        float top = e.MarginBounds.Top;
        float linePosition = 0f;
        float left = e.MarginBounds.Left;
        float lineHeight = GetBodyFont().GetHeight(e.Graphics);
        // Page capacity is counted in body-font lines, e.g. a 1000-unit height at a 14-unit line
        // holds about 71 lines; extra height from image and bold lines ends the page sooner.
        float linesPerPage = e.MarginBounds.Height / lineHeight;
        float imageWidth = e.PageBounds.Width - 30;
        string line = null;
        // The loop ends at the line count or when the next line position would reach the bottom
        // margin, whichever comes first.
        for (int count = 0; count < linesPerPage && top + count * lineHeight < e.MarginBounds.Bottom; count++)
        {
            line = stringReader.ReadLine();
            if (line == null)
            {
                break;
            }
            linePosition = top + count * lineHeight;
            // An image line carries a numeric id, as in "<img:12>", which is matched against
            // DownloadItem.BusinessId; the pattern has one group, so the inner loop runs once.
            Match match = Regex.Match(line, @"<img:(\d+)>");
            if (match.Success)
            {
                GroupCollection groups = match.Groups;
                for (int index = 1; index < groups.Count; index++)
                {
                    DownloadItem imgPath = GetImageLinks().FirstOrDefault(x => x.BusinessId == int.Parse(groups[index].Value));
                    if (imgPath != null && !string.IsNullOrWhiteSpace(imgPath.Path))
                    {
                        string path1 = Path.Combine(imgPath.Path);
                        if (File.Exists(path1))
                        {
                            Image image = Image.FromFile(path1);
                            // The image is stretched to the page width minus 30 but keeps its own
                            // height, and top moves down by that height so later lines clear it.
                            e.Graphics.DrawImage(image, left, linePosition, imageWidth, (float)image.Height);
                            top += image.Height;
                        }
                    }
                }
            }
            else
            {
                float offset = 0f;
                // A whole line wrapped in <b></b> or in double asterisks is drawn bold, without
                // its markers.
                match = Regex.Match(line, @"^<b>(.*)</b>$");
                if (!match.Success)
                {
                    match = Regex.Match(line, @"^\*\*(.*)\*\*$");
                }
                if (match.Success)
                {
                    // The body font is swapped to 12pt bold for this line only and restored to 9pt
                    // regular afterward, because DrawText always uses the current body font.
                    SetBodyFont(new Font("Courier New", 12f, FontStyle.Bold));
                    int boldHeight = GetBodyFont().Height;
                    DrawText(e.Graphics, match.Groups[1].Value, linePosition, out offset);
                    SetBodyFont(new Font("Courier New", 9f, FontStyle.Regular));
                    // The extra height is the bold font height minus the regular one; for example,
                    // heights of 19 and 14 give 5, which pushes later lines down.
                    offset = boldHeight - GetBodyFont().Height;
                }
                else
                {
                    DrawText(e.Graphics, line, linePosition, out offset);
                }
                top += offset;
            }
        }
        // A non-null last line means the loop stopped for lack of space rather than at the end of
        // the text, so another page is requested and continues from the reader's position.
        if (line != null)
        {
            e.HasMorePages = true;
        }
        else
        {
            e.HasMorePages = false;
        }
    }

    private void DrawText(Graphics graphics, string text, float alertLine, out float offset)
    {
        offset = 0f;
        var drawFormat = new StringFormat();

        // Text is always drawn at x 0, not at the left margin, and offset stays 0, so normal lines
        // add no extra height.
        graphics.DrawString(text, GetBodyFont(), Brushes.Black, 0f, alertLine, drawFormat);

        drawFormat.Dispose();
    }

    public void SetHeader(string queue)
    {
    }

    public void SetImageData(byte[] bytes)
    {
    }

    public void SetBitmap(Bitmap sourceImage)
    {
    }

    public void SetImage(Image sourceImage)
    {
    }

    public void Close()
    {
    }

    public void SetCopies(int number)
    {
    }

    public void SetText(string text)
    {
    }
}
