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
    /// Backing field for Category; the setter compares with != before replacing it, so assigning
    /// the same object raises no notification.
    /// </summary>
    private Category category;
    
    /// <summary>
    /// Backing field for Supplier, replaced only through the Supplier setter within this class.
    /// </summary>
    private Supplier supplier;
    
    /// <summary>
    /// Backing field for Name; the validation attributes sit on the Name property, not on this
    /// field.
    /// </summary>
    private string name;
    
    private string barcode;
    
    /// <summary>
    /// Read and written only through GetBuyPriceValue and SetBuyPriceValue, which BuyPrice uses for
    /// both its getter and its setter.
    /// </summary>
    private decimal buyPrice;
    
    private decimal sellPrice;
    
    /// <summary>
    /// Stock is a decimal, so fractional quantities such as 2.5 can be held.
    /// </summary>
    private decimal stock;
    
    /// <summary>
    /// Nullable bounds: the lifted != in MaxStock and MinStock treats null as unequal to any
    /// number, so going from null to 0 raises a notification while null to null does not.
    /// </summary>
    private Nullable<decimal> maxStock;
    
    private Nullable<decimal> minStock;
    
    /// <summary>
    /// Public field behind Pinyin; writing it directly changes the value without any
    /// property-changed notification. The same holds for m_customerPrice and m_attribute2.
    /// </summary>
    public string m_pinyin;
    
    private Nullable<decimal> sellPrice2;
    
    public Nullable<decimal> m_customerPrice;
    
    /// <summary>
    /// The production date is kept as text; nothing in this class parses or checks its format.
    /// </summary>
    private string productionDate;
    
    /// <summary>
    /// Optional whole number; its setter uses the same lifted comparison, so null and any value
    /// always count as different.
    /// </summary>
    private Nullable<int> shelfLife;
    
    private string baseUnitName;
    
    private string pluCode;
    
    private string attribute1;
    
    public string m_attribute2;
    
    private string attribute3;
    
    private string attribute4;
    
    /// <summary>
    /// These three flags start false on a new instance and nothing in this class links them to each
    /// other.
    /// </summary>
    private bool isCustomerDiscount;
    
    private bool isPoint;
    
    private bool isGift;
    
    private string description;
    
    /// <summary>
    /// This and cateAttribute are replaced as whole objects, so edits made inside them raise no
    /// notification from this class.
    /// </summary>
    private CommonAttribute productCommonAttribute;
    
    private ProductSettings cateAttribute;
    
    /// <summary>
    /// This list, productUnitExchanges and productTagRelations start null and stay null until a
    /// setter assigns them.
    /// </summary>
    private System.Collections.Generic.List<CustomerProductOrder> productCustomerPrices;
    
    private ProductUnit productUnit;
    
    private System.Collections.Generic.List<ProductUnitConversion> productUnitExchanges;
    
    /// <summary>
    /// Starts as an empty list, which CoverImagePath needs when it runs on a new instance.
    /// </summary>
    private System.Collections.Generic.List<ProductImage> productImages = new System.Collections.Generic.List<ProductImage>();
    
    /// <summary>
    /// Also starts empty; ProductTags and ProductTagRelations are held separately and nothing here
    /// keeps them in step.
    /// </summary>
    private System.Collections.Generic.List<NamedEntity> productTags = new System.Collections.Generic.List<NamedEntity>();
    
    private System.Collections.Generic.List<ProductTagLink> productTagRelations;
    
    private bool isSelected;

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
            return this.category;
        }
        set
        {
            // Each setter here compares, then assigns, then notifies, so listeners already see the
            // new value stored when the notification arrives.
            if ((this.category != value))
            {
                this.category = value;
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
            return this.supplier;
        }
        set
        {
            if ((this.supplier != value))
            {
                this.supplier = value;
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
            return this.name;
        }
        set
        {
            // Strings compare by content, so assigning an equal string built elsewhere leaves the
            // field as it is and raises nothing.
            if ((this.name != value))
            {
                this.name = value;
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
            return this.barcode;
        }
        set
        {
            // Length, character and presence rules for the barcode live in the attributes; the
            // setter stores whatever it is given.
            if ((this.barcode != value))
            {
                this.barcode = value;
                this.RaisePropertyChanged(() => this.Barcode);
            }
        }
    }
    /// <summary>
    /// BuyPrice goes through this getter and setter pair instead of reading buyPrice directly.
    /// </summary>
    private decimal GetBuyPriceValue()
    {
        return this.buyPrice;
    }
    private void SetBuyPriceValue(decimal value)
    {
        this.buyPrice = value;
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
            // Decimal equality ignores trailing zeros: with 1.0 stored, assigning 1.00 compares
            // equal, so the stored scale stays 1.0 and no notification fires.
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
            return this.sellPrice;
        }
        set
        {
            if ((this.sellPrice != value))
            {
                this.sellPrice = value;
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
            return this.stock;
        }
        set
        {
            // Any value is accepted, including negatives; no check is made against MinStock or
            // MaxStock.
            if ((this.stock != value))
            {
                this.stock = value;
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
            return this.maxStock;
        }
        set
        {
            // For example, changing MaxStock from 10 to null compares unequal, stores null and
            // raises a notification.
            if ((this.maxStock != value))
            {
                this.maxStock = value;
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
            return this.minStock;
        }
        set
        {
            if ((this.minStock != value))
            {
                this.minStock = value;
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
            return this.sellPrice2;
        }
        set
        {
            // SellPrice2 and CustomerPrice are optional prices kept apart from SellPrice and from
            // the per-customer list in ProductCustomerPrices.
            if ((this.sellPrice2 != value))
            {
                this.sellPrice2 = value;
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
            return this.productionDate;
        }
        set
        {
            if ((this.productionDate != value))
            {
                this.productionDate = value;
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
            return this.shelfLife;
        }
        set
        {
            if ((this.shelfLife != value))
            {
                this.shelfLife = value;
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
            return this.baseUnitName;
        }
        set
        {
            if ((this.baseUnitName != value))
            {
                this.baseUnitName = value;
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
            return this.pluCode;
        }
        set
        {
            if ((this.pluCode != value))
            {
                this.pluCode = value;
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
            return this.attribute1;
        }
        set
        {
            if ((this.attribute1 != value))
            {
                this.attribute1 = value;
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
            return this.attribute3;
        }
        set
        {
            if ((this.attribute3 != value))
            {
                this.attribute3 = value;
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
            return this.attribute4;
        }
        set
        {
            if ((this.attribute4 != value))
            {
                this.attribute4 = value;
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
            return this.isCustomerDiscount;
        }
        set
        {
            // Bools compare directly, so setting true twice stores and notifies only once.
            if ((this.isCustomerDiscount != value))
            {
                this.isCustomerDiscount = value;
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
            return this.isPoint;
        }
        set
        {
            if ((this.isPoint != value))
            {
                this.isPoint = value;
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
            return this.isGift;
        }
        set
        {
            if ((this.isGift != value))
            {
                this.isGift = value;
                this.RaisePropertyChanged(() => this.IsGift);
            }
        }
    }
    /// <summary>
    /// Reads true only when the inherited Enable equals 1; any other value, such as 0 or 2, reads
    /// false.
    /// </summary>
    public bool IsEnable
    {
        get
        {
            return (this.Enable == 1);
        }
        set
        {
            // Compares the current flag, not the raw number: with Enable at 2, setting false finds
            // false equal to false and leaves Enable at 2, while setting true writes 1.
            if (((this.Enable == 1) 
                        != value))
            {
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
            return this.description;
        }
        set
        {
            // The 500-character limit comes from the attribute; the setter itself accepts any
            // length.
            if ((this.description != value))
            {
                this.description = value;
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
            return this.productCommonAttribute;
        }
        set
        {
            // Compared with != on the object, so a different instance with equal contents still
            // counts as a change unless its type defines its own operator.
            if ((this.productCommonAttribute != value))
            {
                this.productCommonAttribute = value;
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
            return this.cateAttribute;
        }
        set
        {
            if ((this.cateAttribute != value))
            {
                this.cateAttribute = value;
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
            return this.productCustomerPrices;
        }
        set
        {
            // Replacing the list raises a notification; adding to or removing from the existing
            // list does not pass through this setter and raises none.
            if ((this.productCustomerPrices != value))
            {
                this.productCustomerPrices = value;
                this.RaisePropertyChanged(() => this.ProductCustomerPrices);
            }
        }
    }
    
    public ProductUnit ProductUnit
    {
        get
        {
            return this.productUnit;
        }
        set
        {
            if ((this.productUnit != value))
            {
                // A single unit object, kept apart from the conversions list in
                // ProductUnitExchanges.
                this.productUnit = value;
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
            return this.productUnitExchanges;
        }
        set
        {
            if ((this.productUnitExchanges != value))
            {
                this.productUnitExchanges = value;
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
            return this.productImages;
        }
        set
        {
            if ((this.productImages != value))
            {
                this.productImages = value;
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
            // The fallback is built from the current working directory on each read and is
            // returned without checking that its file exists.
            string defaultPath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "Images/470_470-None.png");
            // Only images with IsCover 1 count as the cover, and the first match in list order
            // wins. A null ProductImages list makes Where throw.
            ProductImage thumb = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(this.ProductImages, p => (p.IsCover == 1)));
            // No image flagged as cover, or an empty list, leads straight to the fallback.
            if ((thumb != null))
            {
                string fileName = thumb.Path;
                // A null, empty or whitespace-only path is treated like a missing cover.
                if ((string.IsNullOrWhiteSpace(fileName) == false))
                {
                    // When the path begins with this literal prefix, Substring(1) removes just its
                    // first character before combining.
                    if (fileName.StartsWith("/\"/\""))
                    {
                        fileName = fileName.Substring(1);
                    }
                    // Path.Combine returns fileName unchanged when it is already rooted, so an
                    // absolute stored path ignores the current directory.
                    fileName = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), fileName);
                    // A cover whose file is missing on disk also yields the fallback, and each
                    // read of this property touches the file system.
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
            return this.productTags;
        }
        set
        {
            if ((this.productTags != value))
            {
                this.productTags = value;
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
            return this.productTagRelations;
        }
        set
        {
            if ((this.productTagRelations != value))
            {
                this.productTagRelations = value;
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
            return this.isSelected;
        }
        set
        {
            if ((this.isSelected != value))
            {
                this.isSelected = value;
                this.RaisePropertyChanged(() => this.IsSelected);
            }
        }
    }
}
