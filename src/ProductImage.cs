/*
 * Holds one product image record: its product key, image location, cover marker and local-download
 * flag, through plain get/set properties that store whatever value is given.
 */
using App.Customers;

/// <summary>
/// 活动商品图片
/// </summary>
sealed class ProductImage : EntityBase
{
    private long productId;
    private string path;
    /// <summary>
    /// Kept as an int while isDownloaded is a bool; the setter accepts any number, so callers
    /// decide which values count as the cover image.
    /// </summary>
    private int isCover;
    private bool isDownloaded;


    public ProductImage() : base(ID_NONE)
    {
         
    }

    public ProductImage(long id)
        : base(id)
    {
       
    }

    /// <summary>
    /// 活动商品 外键
    /// </summary>
    public long ProductId
    {
        get { return productId; }
        set { productId = value; }
    }

    /// <summary>
    /// 图片路径或网址
    /// </summary>
    public string Path
    {
        get { return path; }
        set { path = value; }
    }

    /// <summary>
    /// 是否封面
    /// </summary>
    public int IsCover
    {
        get { return isCover; }
        set { isCover = value; }
    }

    /// <summary>
    /// 是否已经下载到本地
    /// </summary>
    public bool IsDownloaded
    {
        get { return isDownloaded; }
        set { isDownloaded = value; }
    }
}
