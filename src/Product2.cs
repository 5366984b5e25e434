#pragma warning disable 1591

using App.Customers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;


/// <summary>
/// 商品
/// </summary>
internal sealed class Product2 : EntityBase
{
    
    /// <summary>
    /// Backing fields for the bindable properties below. Every setter raises a change only when the
    /// new value differs from the stored one. Public fields such as m_pinyin can be written
    /// directly, and doing so raises no notification.
    /// </summary>
    private Category dof;
    
    private Supplier dog;
    
    private string doh;
    
    private string doi;
    
    private decimal doj;
    
    private decimal dok;
    
    private decimal dol;
    
    private Nullable<decimal> dom;
    
    private Nullable<decimal> don;
    
    public string m_pinyin;
    
    private Nullable<decimal> doo;
    
    public Nullable<decimal> m_customerPrice;
    
    private string dop;
    
    private Nullable<int> doq;
    
    private string dor;
    
    private string dos;
    
    private string dot;
    
    public string m_attribute2;
    
    private string dou;
    
    private string dov;
    
    private bool dow;
    
    private bool dox;
    
    private bool doy;
    
    private string doz;
    
    private CommonAttribute dpa;
    
    private ProductSettings dpb;
    
    private System.Collections.Generic.List<CustomerProductOrder> dpc;
    
    private ProductUnit dpd;
    
    private System.Collections.Generic.List<ProductUnitConversion> dpe;
    
    /// <summary>
    /// The image and tag lists start empty rather than null. CoverImagePath filters ProductImages
    /// without a null check, so it depends on this start value.
    /// </summary>
    private System.Collections.Generic.List<ProductImage> dpf = new System.Collections.Generic.List<ProductImage>();
    
    private System.Collections.Generic.List<NamedEntity> dpg = new System.Collections.Generic.List<NamedEntity>();
    
    private System.Collections.Generic.List<ProductTagLink> dph;
    
    /// <summary>
    /// Holds UI selection state and has no validation attributes.
    /// </summary>
    private bool dpi;

    /// <summary>
    /// Initializes a new instance of the Product2 class.
    /// </summary>
    public Product2() : 
            base(EntityBase.ID_NONE)
    {
    }

    /// <summary>
    /// Initializes a new instance of the Product2 class.
    /// </summary>
    /// <param name="id">Id.</param>
    public Product2(long id) : 
            base(id)
    {
    }
    
    /// <summary>
    /// 商品类别
    /// </summary>
    public Category Category
    {
        get
        {
            return this.dof;
        }
        set
        {
            // Category, Supplier and the other reference-typed properties use reference
            // comparison. Assigning an equal but distinct instance still counts as a change and
            // raises the event.
            if ((this.dof != value))
            {
                this.dof = value;
                // The property name is taken from the lambda, so renaming the property keeps the
                // notification in step.
                this.RaisePropertyChanged(() => this.Category);
            }
        }
    }
    
    /// <summary>
    /// 供应商
    /// </summary>
    public Supplier Supplier
    {
        get
        {
            return this.dog;
        }
        set
        {
            if ((this.dog != value))
            {
                this.dog = value;
                this.RaisePropertyChanged(() => this.Supplier);
            }
        }
    }
    
    /// <summary>
    /// 名称
    /// </summary>
    [Required(ErrorMessage="[商品名称]不能为空！")]
    [StringLength(100, ErrorMessage="[商品名称]最大允许100个字符！")]
    public string Name
    {
        get
        {
            return this.doh;
        }
        set
        {
            if ((this.doh != value))
            {
                this.doh = value;
                this.RaisePropertyChanged(() => this.Name);
            }
        }
    }
    
    /// <summary>
    /// 条码
    /// </summary>
    [StringLength(20, ErrorMessage="[条码]最大允许20个字符！")]
    [RegularExpression("^[/-A-Za-z0-9]+$", ErrorMessage="[条码]格式不正确！有效字符：A-Z、a-z、0-9、-")]
    [Required(ErrorMessage="[条码]不能为空！")]
    public string Barcode
    {
        get
        {
            return this.doi;
        }
        set
        {
            if ((this.doi != value))
            {
                this.doi = value;
                this.RaisePropertyChanged(() => this.Barcode);
            }
        }
    }
    /// <summary>
    /// BuyPrice reads and writes its field only through this pair of accessors. Any conversion
    /// added here applies to both the comparison and the store.
    /// </summary>
    private decimal GetBuyPriceValue()
    {
        return this.doj;
    }
    private void SetBuyPriceValue(decimal value)
    {
        this.doj = value;
    }
    /// <summary>
    /// 采购价格
    /// </summary>
    [Required(ErrorMessage="[采购价格]不能为空！")]
    public decimal BuyPrice
    {
        get
        {
            return this.GetBuyPriceValue();
        }
        set
        {
            // The comparison goes through the getter, so the check sees the same value that
            // callers read.
            if ((this.GetBuyPriceValue() != value))
            {
                this.SetBuyPriceValue(value);
                this.RaisePropertyChanged(() => this.BuyPrice);
            }
        }
    }
    
    /// <summary>
    /// 销售价格
    /// </summary>
    [Required(ErrorMessage="[销售价格]不能为空！")]
    public decimal SellPrice
    {
        get
        {
            return this.dok;
        }
        set
        {
            if ((this.dok != value))
            {
                this.dok = value;
                this.RaisePropertyChanged(() => this.SellPrice);
            }
        }
    }
    
    /// <summary>
    /// 库存
    /// </summary>
    [Required(ErrorMessage="[库存]不能为空！")]
    public decimal Stock
    {
        get
        {
            return this.dol;
        }
        set
        {
            if ((this.dol != value))
            {
                this.dol = value;
                this.RaisePropertyChanged(() => this.Stock);
            }
        }
    }
    
    /// <summary>
    /// 最大库存
    /// </summary>
    public Nullable<decimal> MaxStock
    {
        get
        {
            return this.dom;
        }
        set
        {
            // This compares Nullable<decimal> values with lifted operators. Null against 5 counts
            // as a change and null against null does not, so clearing an already empty value
            // raises nothing.
            if ((this.dom != value))
            {
                this.dom = value;
                this.RaisePropertyChanged(() => this.MaxStock);
            }
        }
    }
    
    /// <summary>
    /// 最小库存
    /// </summary>
    public Nullable<decimal> MinStock
    {
        get
        {
            return this.don;
        }
        set
        {
            if ((this.don != value))
            {
                this.don = value;
                this.RaisePropertyChanged(() => this.MinStock);
            }
        }
    }
    
    /// <summary>
    /// 拼音码
    /// </summary>
    [StringLength(20, ErrorMessage="[拼音码]最大允许20个字符！")]
    public string Pinyin
    {
        get
        {
            return this.m_pinyin;
        }
        set
        {
            // The setter shares its field with the public m_pinyin. Writing the field directly
            // skips the change notification.
            if ((this.m_pinyin != value))
            {
                this.m_pinyin = value;
                this.RaisePropertyChanged(() => this.Pinyin);
            }
        }
    }
    
    /// <summary>
    /// 会员价1
    /// </summary>
    public Nullable<decimal> SellPrice2
    {
        get
        {
            return this.doo;
        }
        set
        {
            if ((this.doo != value))
            {
                this.doo = value;
                this.RaisePropertyChanged(() => this.SellPrice2);
            }
        }
    }
    
    /// <summary>
    /// 会员价2
    /// </summary>
    public Nullable<decimal> CustomerPrice
    {
        get
        {
            return this.m_customerPrice;
        }
        set
        {
            if ((this.m_customerPrice != value))
            {
                // The setter shares its field with the public m_customerPrice. Writing the field
                // directly skips the notification, as with Pinyin.
                this.m_customerPrice = value;
                this.RaisePropertyChanged(() => this.CustomerPrice);
            }
        }
    }
    
    /// <summary>
    /// 生产日期
    /// </summary>
    public string ProductionDate
    {
        get
        {
            return this.dop;
        }
        set
        {
            if ((this.dop != value))
            {
                this.dop = value;
                this.RaisePropertyChanged(() => this.ProductionDate);
            }
        }
    }
    
    /// <summary>
    /// 保质期
    /// </summary>
    public Nullable<int> ShelfLife
    {
        get
        {
            return this.doq;
        }
        set
        {
            // ShelfLife is nullable, so null means no value is set; zero is a real value.
            if ((this.doq != value))
            {
                this.doq = value;
                this.RaisePropertyChanged(() => this.ShelfLife);
            }
        }
    }
    
    /// <summary>
    /// 基本单位
    /// </summary>
    public string BaseUnitName
    {
        get
        {
            return this.dor;
        }
        set
        {
            if ((this.dor != value))
            {
                this.dor = value;
                this.RaisePropertyChanged(() => this.BaseUnitName);
            }
        }
    }
    
    /// <summary>
    /// PLU
    /// </summary>
    public string PluCode
    {
        get
        {
            return this.dos;
        }
        set
        {
            if ((this.dos != value))
            {
                this.dos = value;
                this.RaisePropertyChanged(() => this.PluCode);
            }
        }
    }
    
    /// <summary>
    /// 属性1
    /// </summary>
    public string Attribute1
    {
        get
        {
            return this.dot;
        }
        set
        {
            if ((this.dot != value))
            {
                this.dot = value;
                this.RaisePropertyChanged(() => this.Attribute1);
            }
        }
    }
    
    /// <summary>
    /// 属性2
    /// </summary>
    public string Attribute2
    {
        get
        {
            return this.m_attribute2;
        }
        set
        {
            if ((this.m_attribute2 != value))
            {
                this.m_attribute2 = value;
                this.RaisePropertyChanged(() => this.Attribute2);
            }
        }
    }
    
    /// <summary>
    /// 属性3
    /// </summary>
    public string Attribute3
    {
        get
        {
            return this.dou;
        }
        set
        {
            if ((this.dou != value))
            {
                this.dou = value;
                this.RaisePropertyChanged(() => this.Attribute3);
            }
        }
    }
    
    /// <summary>
    /// 属性4
    /// </summary>
    public string Attribute4
    {
        get
        {
            return this.dov;
        }
        set
        {
            if ((this.dov != value))
            {
                this.dov = value;
                this.RaisePropertyChanged(() => this.Attribute4);
            }
        }
    }
    
    /// <summary>
    /// 会员折扣
    /// </summary>
    public bool IsCustomerDiscount
    {
        get
        {
            return this.dow;
        }
        set
        {
            if ((this.dow != value))
            {
                this.dow = value;
                this.RaisePropertyChanged(() => this.IsCustomerDiscount);
            }
        }
    }
    
    /// <summary>
    /// 积分可抵用
    /// </summary>
    public bool IsPoint
    {
        get
        {
            return this.dox;
        }
        set
        {
            if ((this.dox != value))
            {
                this.dox = value;
                this.RaisePropertyChanged(() => this.IsPoint);
            }
        }
    }
    
    /// <summary>
    /// 允许赠送
    /// </summary>
    public bool IsGift
    {
        get
        {
            return this.doy;
        }
        set
        {
            if ((this.doy != value))
            {
                this.doy = value;
                this.RaisePropertyChanged(() => this.IsGift);
            }
        }
    }
    /// <summary>
    /// IsEnable is a boolean view over the inherited integer Enable. Only the value 1 reads as
    /// true, so 2 or -1 read as false.
    /// </summary>
    public bool IsEnable
    {
        get
        {
            return (this.Enable == 1);
        }
        set
        {
            // A stored 2 reads as false. Setting false then finds no change, so Enable keeps the
            // 2.
            if (((this.Enable == 1) 
                        != value))
            {
                // The setter always normalises Enable to 1 or 0. Only IsEnable is announced here,
                // not Enable.
                this.Enable = (value ? 1 : 0);
                this.RaisePropertyChanged(() => this.IsEnable);
            }
        }
    }
    
    /// <summary>
    /// 医保编码
    /// </summary>
    public string MedicalInsuranceCode { get; set; }

    /// <summary>
    /// 描述
    /// </summary>
    [StringLength(500, ErrorMessage="[描述]最大允许500个字符！")]
    public string Description
    {
        get
        {
            return this.doz;
        }
        set
        {
            if ((this.doz != value))
            {
                this.doz = value;
                this.RaisePropertyChanged(() => this.Description);
            }
        }
    }
    
    /// <summary>
    /// 设置商品通用属性
    /// </summary>
    public CommonAttribute ProductCommonAttribute
    {
        get
        {
            return this.dpa;
        }
        set
        {
            if ((this.dpa != value))
            {
                this.dpa = value;
                this.RaisePropertyChanged(() => this.ProductCommonAttribute);
            }
        }
    }
    
    /// <summary>
    /// 设置商品类目属性
    /// </summary>
    public ProductSettings CateAttribute
    {
        get
        {
            return this.dpb;
        }
        set
        {
            if ((this.dpb != value))
            {
                this.dpb = value;
                this.RaisePropertyChanged(() => this.CateAttribute);
            }
        }
    }
    
    /// <summary>
    /// 设置商品多会员价
    /// </summary>
    public System.Collections.Generic.List<CustomerProductOrder> ProductCustomerPrices
    {
        get
        {
            return this.dpc;
        }
        set
        {
            // Collection properties compare references. Adding to or removing from the current
            // list raises nothing; only assigning a different list instance notifies.
            if ((this.dpc != value))
            {
                this.dpc = value;
                this.RaisePropertyChanged(() => this.ProductCustomerPrices);
            }
        }
    }
    
    public ProductUnit ProductUnit
    {
        get
        {
            return this.dpd;
        }
        set
        {
            if ((this.dpd != value))
            {
                this.dpd = value;
                this.RaisePropertyChanged(() => this.ProductUnit);
            }
        }
    }
    
    /// <summary>
    /// 商品单位包装
    /// </summary>
    public System.Collections.Generic.List<ProductUnitConversion> ProductUnitExchanges
    {
        get
        {
            return this.dpe;
        }
        set
        {
            if ((this.dpe != value))
            {
                this.dpe = value;
                this.RaisePropertyChanged(() => this.ProductUnitExchanges);
            }
        }
    }
    
    /// <summary>
    /// 商品图片
    /// </summary>
    public System.Collections.Generic.List<ProductImage> ProductImages
    {
        get
        {
            return this.dpf;
        }
        set
        {
            if ((this.dpf != value))
            {
                // Replacing the list raises ProductImages only. Bindings to CoverImagePath are not
                // told, because its value is derived from this list.
                this.dpf = value;
                this.RaisePropertyChanged(() => this.ProductImages);
            }
        }
    }
    
    /// <summary>
    /// 商品封面路径
    /// </summary>
    public string CoverImagePath
    {
        get
        {
            // The fallback image is resolved against the process's current directory, not the
            // executable's folder. If the working directory changes, the placeholder path changes
            // with it.
            string defaultPath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "Images/470_470-None.png");
            // Only images with IsCover 1 count as the cover, and the first match in list order
            // wins. A null ProductImages list makes Where throw.
            ProductImage thumb = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(this.ProductImages, p => (p.IsCover == 1)));
            if ((thumb != null))
            {
                string fileName = thumb.Path;
                // A blank or whitespace-only path is treated the same as having no cover image.
                if ((string.IsNullOrWhiteSpace(fileName) == false))
                {
                    if (fileName.StartsWith("/\"/\""))
                    {
                        fileName = fileName.Substring(1);
                    }
                    // Relative paths are resolved against the current directory. If fileName is
                    // already rooted, Path.Combine returns it unchanged.
                    fileName = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), fileName);
                    // A cover entry whose file is missing on disk also falls back to the
                    // placeholder, so callers always get a path.
                    if (System.IO.File.Exists(fileName))
                    {
                        return fileName;
                    }
                }
            }
            return defaultPath;
        }
    }
    
    /// <summary>
    /// 关联标签
    /// </summary>
    public System.Collections.Generic.List<NamedEntity> ProductTags
    {
        get
        {
            return this.dpg;
        }
        set
        {
            if ((this.dpg != value))
            {
                this.dpg = value;
                this.RaisePropertyChanged(() => this.ProductTags);
            }
        }
    }
    
    /// <summary>
    /// 关联标签关联
    /// </summary>
    public System.Collections.Generic.List<ProductTagLink> ProductTagRelations
    {
        get
        {
            return this.dph;
        }
        set
        {
            if ((this.dph != value))
            {
                this.dph = value;
                this.RaisePropertyChanged(() => this.ProductTags);
            }
        }
    }
    
    /// <summary>
    /// 选中
    /// </summary>
    public bool IsSelected
    {
        get
        {
            return this.dpi;
        }
        set
        {
            if ((this.dpi != value))
            {
                this.dpi = value;
                this.RaisePropertyChanged(() => this.IsSelected);
            }
        }
    }
}
