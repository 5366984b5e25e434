/// <summary>
/// Holds the settings for an image export: thirteen int fields plus a format enum, each read and
/// written through a pair of same-named overloads, where the one without an argument returns the
/// field and the one with an argument assigns it. No setter validates or clamps, so any int,
/// including negatives or zero, is stored as given. The constructor sets bit depth 24, left 0,
/// height 1 and scale 1. Every other field keeps its default of 0, and the format starts as BMP
/// because that member is listed first and so has value 0. The two string methods only format the
/// current values.
/// </summary>
sealed class ImageExportSettings
{
    /// <summary>
    /// 图片格式
    /// </summary>
    public enum ImageFormat2
    {
        BMP,
        EMF,
        GIF,
        JPEG,
        PNG,
        TIFF
    }

    private int bitDepth;
    private int left;
    private int top;
    private int right;
    private int bottom;
    private int scale;
    private int quality;
    private int brightness;
    private int contrast;
    private int threshold;
    private ImageFormat2 format;
    private int dpi;
    private int width;
    private int height;

    #region constructor

    /// <summary>
    /// Sets only four fields, so top, right, bottom, quality, brightness, contrast, threshold, dpi
    /// and width stay 0 until a caller sets them.
    /// </summary>
    public ImageExportSettings()
    {
        this.BitDepth(24);
        this.Left(0);
        this.Height(1);
        this.Scale(1);
    }
    #endregion

    #region getter/setter

    public int BitDepth()
    {
        return bitDepth;
    }

    public void BitDepth(int bitDepth)
    {
        this.bitDepth = bitDepth;
    }

    public int Left()
    {
        return left;
    }

    public void Left(int left)
    {
        this.left = left;
    }

    public int Top()
    {
        return top;
    }

    public void Top(int top)
    {
        this.top = top;
    }

    public int Right()
    {
        return right;
    }

    public void Right(int right)
    {
        this.right = right;
    }

    public int Bottom()
    {
        return bottom;
    }

    public void Bottom(int bottom)
    {
        this.bottom = bottom;
    }

    public int Scale()
    {
        return scale;
    }

    public void Scale(int scale)
    {
        this.scale = scale;
    }

    public int Quality()
    {
        return quality;
    }

    public void Quality(int quality)
    {
        this.quality = quality;
    }

    public int Brightness()
    {
        return brightness;
    }

    public void Brightness(int brightness)
    {
        this.brightness = brightness;
    }

    public int Contrast()
    {
        return contrast;
    }

    public void Contrast(int contrast)
    {
        this.contrast = contrast;
    }

    public int Threshold()
    {
        return threshold;
    }

    public void Threshold(int threshold)
    {
        this.threshold = threshold;
    }

    /// <summary>
    /// 获取图片格式
    /// </summary>
    public ImageFormat2 Format()
    {
        return format;
    }

    /// <summary>
    /// 设置图片格式
    /// </summary>
    /// <param name="format"></param>
    public void Format(ImageFormat2 format)
    {
        this.format = format;
    }

    public int Dpi()
    {
        return dpi;
    }

    public void Dpi(int dpi)
    {
        this.dpi = dpi;
    }

    public int Width()
    {
        return width;
    }

    public void Width(int width)
    {
        this.width = width;
    }

    public int Height()
    {
        return height;
    }

    public void Height(int height)
    {
        this.height = height;
    }
    #endregion

    /// <summary>
    /// Passes all fourteen values to string.Format in field declaration order, so placeholder {0}
    /// gets bit depth and {13} gets height. If a field is added or reordered, this array and the
    /// format text must change together, or string.Format throws FormatException when the text
    /// refers to an index past the array's end.
    /// </summary>
    public string ToConfigString()
    {
        return string.Format(StringTable.edr(-923172897), new object[]
        {
            BitDepth(), Left(), Top(), Right(), Bottom(), Scale(), Quality(),
            Brightness(), Contrast(), Threshold(), Format(), Dpi(), Width(), Height()
        });
    }

    /// <summary>
    /// Passes only five values: height, scale, format, right and bottom, in that order as
    /// placeholders {0} to {4}. Format is boxed as the enum, so it prints as its member name, such
    /// as PNG.
    /// </summary>
    public string ToSummaryString()
    {
        return string.Format(StringTable.edr(-923174764), new object[]
        {
            Height(), Scale(), Format(), Right(), Bottom()
        });
    }
}
