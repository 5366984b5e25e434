/*
 * Builds raw ESC/POS byte sequences for a receipt printer: fixed commands for reset, cash drawer,
 * feeds, underline, size, alignment, tabs and cutting, plus a bitmap rasteriser. Each method
 * returns a new array, and the results can be joined with Concat or Flatten.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing;

internal sealed class EscPosCommands
{
    public EscPosCommands()
    {
    }
    private static StringBuilder tmpSB = new StringBuilder();

    /// <summary>
    /// 复位打印机
    /// </summary>
    public static byte[] InitializePrinter()
    {
        return new byte[] { 0x1b, 0x40 };
    }

    /// <summary>
    /// 打开钱箱
    /// </summary>
    public static byte[] OpenCashDrawer()
    {
        return new byte[] { 0x1b, 0x70, 0x30, 0x40, 0x00 };
    }

    /// <summary>
    /// 进纸一空行
    /// </summary>
    public static byte[] FeedLine()
    {
        return FeedLines(1);
    }

    public static byte[] FeedLines(int count)
    {
        // One line-feed byte per line; count 0 returns an empty array and a negative count throws.
        byte[] cmd = new byte[count];
        for (int i = 0; i < count; i++)
            cmd[i] = 0x0A;
        return cmd;
    }

    /// <summary>
    /// 下划线
    /// </summary>
    public static byte[] SetUnderlineOn()
    {
        return new byte[] { 0x1B, 0x2D, 1 };
    }
    /// <summary>
    /// 下划线，2dot
    /// </summary>
    public static byte[] SetUnderlineThick()
    {
        return new byte[] { 0x1B, 0x2D, 2 };
    }

    public static byte[] SetUnderlineOff()
    {
        return new byte[] { 0x1B, 0x2D, 0 };
    }

    /// <summary>
    /// 字体加倍
    /// </summary>
    public static byte[] SetPrintModeLarge()
    {
        return new byte[] { 0x1B, 0x21, 0x30 };
    }

    public static byte[] SetPrintModeNormal()
    {
        return new byte[] { 0x1B, 0x21, 0x00 };
    }

    /// <summary>
    /// 左对齐
    /// </summary>
    public static byte[] AlignLeft()
    {
        return new byte[] { 0x1B, 0x61, 0x00 };
    }

    /// <summary>
    /// 中间对齐
    /// </summary>
    public static byte[] AlignCenter()
    {
        return new byte[] { 0x1B, 0x61, 0x01 };
    }

    /// <summary>
    /// 右对齐
    /// </summary>
    public static byte[] AlignRight()
    {
        return new byte[] { 0x1B, 0x61, 0x02 };
    }

    /// <summary>
    /// 设定一次性水平制表位置,n代表第?列
    /// </summary>
    public static byte[] SetTabPosition(byte n)
    {
        return new byte[] { 0x1B, 0x44, n, 0 };
    }

    /// <summary>
    /// 设置字体放大
    /// </summary>
    public static byte[] SetCharacterSize(int iSize)
    {
        // Sizes 1 to 8 put size minus one in both nibbles, so 3 gives 0x22; any other value falls
        // back to 0x00, the same as size 1.
        byte size = 0x00;
        switch (iSize)
        {
            case 1:
                size = 0x00;
                break;
            case 2:
                size = 0x11;
                break;
            case 3:
                size = 0x22;
                break;
            case 4:
                size = 0x33;
                break;
            case 5:
                size = 0x44;
                break;
            case 6:
                size = 0x55;
                break;
            case 7:
                size = 0x66;
                break;
            case 8:
                size = 0x77;
                break;
        }
        return new byte[] { 0x1D, 0x21, size };
    }

    /// <summary>
    /// 字体常规
    /// </summary>
    public static byte[] ResetPrintMode()
    {
        return new byte[] { 0x1b, 0x21, 0x00 };
    }

    /// <summary>
    /// 切纸 
    /// </summary>
    public static byte[] PartialCut()
    {
        return new byte[] { 0x1d, 0x56, 0x41, 00 };
    }

    /// <summary>
    /// 切纸 
    /// </summary>
    public static byte[] FeedAndCut()
    {
        return new byte[] { 0x1d, 0x56, 0x42, 0x00 };
    }

    public static byte[] RasterizeImage(Image img)
    {
        return RasterizeBitmap(new Bitmap(img));
    }

    /// <summary>
    /// 将图片转换成打印机打印的数据
    /// </summary>
    public static byte[] RasterizeBitmap(Bitmap img)
    {
        // The image is printed in bands of 24 pixel rows, one more band than Height / 24, so a
        // 48-row image gives three bands, the last empty. Each band takes a header, one 3-byte
        // column per pixel of width and a feed, laid out from index j * (width + 2) + 1.
        int rowCount = img.Height / 24 + 1;
        int BitWidth = img.Width;
        byte[][] tmpCmd = new byte[1 + 2 * rowCount + rowCount * BitWidth][];
        tmpCmd[0] = new byte[] { 0x1B, 0x33, 0 };
        byte[] charArray;
        // The width is stored low byte then high byte, so 300 columns give 44 and 1; the same
        // header array is reused for every band.
        byte[] barData = new byte[5]{ 0x1B, 0x2A, 33, (byte)(BitWidth % 256), (byte)(BitWidth / 256) };
        for (int j = 0; j < rowCount; j++)
        {
            tmpCmd[j * (BitWidth + 2) + 1] = barData;
            for (int k = 0; k < BitWidth; k++)
            {
                charArray = new byte[3];
                for (int lineInOneRow = 0; lineInOneRow < 24; lineInOneRow++)
                {
                    // Rows past the bottom of the image stay 0 bits.
                    if (j * 24 + lineInOneRow < img.Height)
                    {
                        Color pixelColor = img.GetPixel(k, j * 24 + lineInOneRow);
                        // Only the red channel is checked: a pixel with R equal to 0 is printed.
                        // Row 10 of a band sets byte 1, bit 128 >> 2 = 32, so the band's top row
                        // is the most significant bit.
                        if (pixelColor.R == 0)
                        {
                            charArray[lineInOneRow / 8] += (byte)(128 >> (lineInOneRow % 8));
                        }
                    }
                }
                tmpCmd[j * (BitWidth + 2) + k + 2] = charArray;
            }
            // The feed lands at (j + 1) * (width + 2), right after the band's last column.
            tmpCmd[(j + 1) * (BitWidth + 2)] = FeedLine();
        }
        return Flatten(tmpCmd);
    }
    /// <summary>
    /// 数组拼接
    /// </summary>
    public static byte[] Concat(byte[] c1, byte[] c2)
    {
        byte[] temp = new byte[c1.Length + c2.Length];
        Array.Copy(c1, 0, temp, 0, c1.Length);
        Array.Copy(c2, 0, temp, c1.Length, c2.Length);
        return temp;
    }

    public static byte[] Flatten(byte[][] input)
    {
        // Two passes: the first totals the lengths to size the result, the second copies each
        // array in order; a null element throws.
        int count = 0;
        for (int i = 0; i < input.Length; i++)
        {
            count += input[i].Length;
        }
        byte[] temp = new byte[count];
        int p = 0;
        for (int i = 0; i < input.Length; i++)
        {
            byte[] tmp = input[i];
            for (int j = 0; j < input[i].Length; j++)
            {
                temp[p] = tmp[j];
                p++;
            }
        }
        return temp;
    }
    public static byte[][] SplitIntoChunks(byte[] input)
    {
        // Every chunk is 10 bytes, since (i + 1) * 10 - 10 * i is 10, and there are Length / 10 +
        // 1 of them; the last is zero-padded, so 20 input bytes give a third chunk of all zeros.
        int rowCount = input.Length / 10 + 1;
        byte[][] temp = new byte[rowCount][];
        for (int i = 0; i < rowCount; i++)
        {
            byte[] a = new byte[(i + 1) * 10 - (10 * i)];
            Array.Copy(input, i * 10, a, 0, Math.Min(10, input.Length - i * 10));
            temp[i] = a;
        }
        return temp;
    }
}
