/*
 * Loads, saves, thresholds and resizes System.Drawing images, reading and writing files through
 * FileHelper. Loading and the two transforms catch their own errors, write the message to the
 * console and report failure as null or false, while a failing Save in SaveImage propagates.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime;


internal sealed class ImageHelper
{        
    public static global::System.Drawing.Image LoadImage(string path)
    {
        byte[] buff = null;
        // A missing or unreadable file returns null before any decoding is attempted.
        if (!FileHelper.FileExists(path))
        {
            return null;
        }
        if (!FileHelper.TryReadAllBytes(path, out buff))
        {
            return null;
        }
        global::System.Drawing.Image img = null;
        try
        {
            // The image reads from its stream for as long as it lives, so the stream stays open.
            MemoryStream ms = new MemoryStream(buff);
            img = global::System.Drawing.Image.FromStream(ms);
        }
        catch (Exception ex)
        {
            Console.WriteLine("ImageHelper.Read(), Error:" + ex.Message);
            img = null;
        }
        return img;
    }

    public static System.Drawing.Bitmap LoadBitmap(string path) 
    {
        return (System.Drawing.Bitmap)LoadImage(path);
    }

    public static bool SaveImage(global::System.Drawing.Image img, string path)
    {
        // The old file is removed before the null check, so a null image still deletes whatever
        // was at path and then returns false.
        FileHelper.DeleteFile(path);
        if (img == null) 
        {
            return false;
        }
        var dir = FileHelper.ResolveFullPath(path);
        if (!FileHelper.DirectoryExists(dir))
        {
            FileHelper.CreateDirectory(dir);
        }
        img.Save(path);
        return FileHelper.FileExists(path);
        
    }

    public static unsafe bool ToBinaryMask(global::System.Drawing.Bitmap image, byte value, ref bool[] binary, bool greaterThan)
    {
        if (image == null) 
        {
            return false;
        }
        // The mask is allocated before the pixels are read, with one entry per pixel in row-major
        // order, so index k = row * width + column.
        binary = new bool[image.Width * image.Height];
        
        // lock bits allow for direct/fast pixel access
        byte* p;
        int k = 0, avg;
        int w = image.Width, h = image.Height, i, j;
        BitmapData data;
        k = 0;
        var res = false;

        try
        {
            // Locking as 24bpp RGB gives three bytes per pixel whatever the bitmap's own format
            // is, so the loop can step by 3.
            data = image.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            p = (byte*)data.Scan0.ToPointer();
            for (i = 0; i < h; i++)
            {
                for (j = 0; j < w; j++)
                {
                    // The three channel bytes are averaged and truncated: bytes 30, 60 and 91 give
                    // 60.33, which becomes 60. Both tests are strict, so a pixel equal to value is
                    // false either way.
                    avg = (int)((*p + *(p + 1) + *(p + 2)) / 3.0F);
                    if (greaterThan)
                    {
                        binary[k] = (avg > value);
                    }
                    else
                    {
                        binary[k] = (avg < value);
                    }
                    k++;
                    p += 3;
                }
                // Rows are padded out to the stride, so the unused bytes are skipped: a 5-pixel
                // row uses 15 bytes, and with a stride of 16, 1 byte is skipped.
                p += data.Stride - w * 3;
            }
            image.UnlockBits(data);
            res = true;
        }
        catch (Exception ex)
        {
            Console.WriteLine("ImageHelper.ConvertToBinary(), Error:" + ex.Message);
            res = false;
        }
        return res;
        
    }

    public static bool Resize(global::System.Drawing.Bitmap bmp, int w, int h, ref global::System.Drawing.Bitmap resized)
    {
        if (bmp == null) 
        {
            return false;
        }
        // The target is created at the requested size before drawing, so the caller receives it
        // even when drawing fails and false is returned.
        resized = new global::System.Drawing.Bitmap(w, h);
        
        var tmpgraphic = global::System.Drawing.Graphics.FromImage(resized);
        var res = true;
        try
        {
            tmpgraphic.InterpolationMode = global::System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            tmpgraphic.DrawImage(bmp, new Rectangle(0, 0, w, h), new Rectangle(0, 0, bmp.Width, bmp.Height),          
                              global::System.Drawing.GraphicsUnit.Pixel);
            tmpgraphic.Dispose();
        }
        catch (Exception ex)
        {
            Console.WriteLine("ImageHelper.Resize(), Error:" + ex.Message);
            res = false;
        }
        return res;
    }
}
