/*
 * Converts SDK value objects into the app's entities for categories, category display options,
 * products and product images, and converts products back. Each list method returns a new list,
 * empty when the input is null or empty. It converts items one by one through the single-item
 * method, which maps a null item to null, so null elements become null entries. SDK integer flags
 * compared to 1 become booleans, and ToSdkProduct writes product flags back as 1 or 0. All members
 * are static, and the public constructor holds no state.
 */
using System.Collections.Generic;
using App.Customers;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class SdkModelMapper
{
    public SdkModelMapper()
    {
    }

    public static List<Category> ConvertCategories(List<SdkCategory> sdkCategories)
    {
        List<Category> categories = new List<Category>();
        // Count <= 0 here only ever means an empty list. Returning a fresh empty list means
        // callers never get null back.
        if (sdkCategories == null || sdkCategories.Count <= 0)
        {
            return categories;
        }
        foreach (SdkCategory sdkCategory in sdkCategories)
        {
            categories.Add(ConvertCategory(sdkCategory));
        }
        return categories;
    }

    /// <summary>
    /// Copies the fields one to one, except CategoryImageId, which is nullable only on the SDK
    /// side.
    /// </summary>
    public static Category ConvertCategory(SdkCategory sdkCategory)
    {
        if (sdkCategory == null)
        {
            return null;
        }
        // A missing CategoryImageId is stored as 0, so after conversion "no image" and an id of 0
        // cannot be told apart.
        long categoryImageId = sdkCategory.CategoryImageId.HasValue ? sdkCategory.CategoryImageId.Value : 0L;
        return new Category
        {
            Uid = sdkCategory.Uid,
            Id = sdkCategory.Id,
            Enable = sdkCategory.Enable,
            CreatedDate = sdkCategory.CreatedDate,
            UpdatedDate = sdkCategory.UpdatedDate,
            ParentId = sdkCategory.ParentId,
            Name = sdkCategory.Name,
            CategoryImageId = categoryImageId,
            CategoryOrder = sdkCategory.CategoryOrder
        };
    }

    public static List<CategoryDisplaySettings> ConvertCategoryOptions(List<SdkCategoryOption> sdkOptions)
    {
        List<CategoryDisplaySettings> options = new List<CategoryDisplaySettings>();
        if (sdkOptions == null || sdkOptions.Count <= 0)
        {
            return options;
        }
        foreach (SdkCategoryOption sdkOption in sdkOptions)
        {
            options.Add(ConvertCategoryOption(sdkOption));
        }
        return options;
    }

    /// <summary>
    /// Only ConvertCategoryOptions calls this. HideFromClient and HideFromEShop count as hidden
    /// only when exactly 1, so any other value, such as 2, maps to false.
    /// </summary>
    private static CategoryDisplaySettings ConvertCategoryOption(SdkCategoryOption sdkOption)
    {
        if (sdkOption == null)
        {
            return null;
        }
        return new CategoryDisplaySettings
        {
            Uid = sdkOption.Uid,
            Id = sdkOption.Id,
            Enable = sdkOption.Enable,
            CreatedDate = sdkOption.CreatedDate,
            UpdatedDate = sdkOption.UpdatedDate,
            CategoryId = sdkOption.CategoryId,
            CategoryOrder = sdkOption.CategoryOrder,
            Discount = sdkOption.Discount,
            IsHideFromClient = sdkOption.HideFromClient == 1,
            IsHideFromEShop = sdkOption.HideFromEShop == 1,
            EShopDisplayName = sdkOption.EShopDisplayName
        };
    }

    public static List<Product2> ConvertProducts(List<SdkProduct> sdkProducts)
    {
        List<Product2> products = new List<Product2>();
        if (sdkProducts == null || sdkProducts.Count <= 0)
        {
            return products;
        }
        foreach (SdkProduct sdkProduct in sdkProducts)
        {
            products.Add(ConvertProduct(sdkProduct));
        }
        return products;
    }

    /// <summary>
    /// Returns null for null input, and the list method passes that null straight into its result.
    /// </summary>
    public static Product2 ConvertProduct(SdkProduct sdkProduct)
    {
        if (sdkProduct == null)
        {
            return null;
        }
        // Category and Supplier are created from the SDK CategoryId and SupplierId alone. No other
        // category or supplier data from the SDK object is used.
        Product2 product = new Product2
        {
            Uid = sdkProduct.Uid,
            Id = sdkProduct.Id,
            Enable = sdkProduct.Enable,
            CreatedDate = sdkProduct.CreatedDate,
            UpdatedDate = sdkProduct.UpdatedDate,
            Category = new Category(sdkProduct.CategoryId),
            Supplier = new Supplier(sdkProduct.SupplierId),
            Name = sdkProduct.Name,
            Barcode = sdkProduct.Barcode,
            BuyPrice = sdkProduct.BuyPrice,
            SellPrice = sdkProduct.SellPrice,
            Stock = sdkProduct.Stock,
            MaxStock = sdkProduct.MaxStock,
            MinStock = sdkProduct.MinStock,
            Pinyin = sdkProduct.Pinyin,
            SellPrice2 = sdkProduct.SellPrice2,
            CustomerPrice = sdkProduct.CustomerPrice,
            ProductionDate = sdkProduct.ProductionDate,
            ShelfLife = sdkProduct.ShelfLife,
            BaseUnitName = sdkProduct.BaseUnitName,
            PluCode = sdkProduct.PluCode,
            Attribute1 = sdkProduct.Attribute1,
            Attribute2 = sdkProduct.Attribute2,
            Attribute3 = sdkProduct.Attribute3,
            Attribute4 = sdkProduct.Attribute4,
            IsCustomerDiscount = sdkProduct.IsCustomerDiscount == 1
        };
        // IsPoint and IsGift are nullable in the SDK. Null and any value other than 1 give false:
        // null, 0 and 2 all map to false, and 1 maps to true.
        product.IsPoint = sdkProduct.IsPoint.HasValue ? sdkProduct.IsPoint.Value == 1 : false;
        product.IsGift = sdkProduct.IsGift.HasValue ? sdkProduct.IsGift.Value == 1 : false;
        product.Description = sdkProduct.Description;
        return product;
    }

    /// <summary>
    /// Handles null and empty input the same way as the other list converters, in the reverse
    /// direction.
    /// </summary>
    public static List<SdkProduct> ToSdkProducts(List<Product2> products)
    {
        List<SdkProduct> sdkProducts = new List<SdkProduct>();
        if (products == null || products.Count <= 0)
        {
            return sdkProducts;
        }
        foreach (Product2 product in products)
        {
            sdkProducts.Add(ToSdkProduct(product));
        }
        return sdkProducts;
    }

    /// <summary>
    /// Reverses ConvertProduct. A product with no Category or Supplier gets EntityBase.ID_NONE for
    /// that id. Boolean flags come back as 1 or 0, so an SDK product whose IsPoint was null or 2
    /// returns as 0 after a round trip.
    /// </summary>
    public static SdkProduct ToSdkProduct(Product2 product)
    {
        if (product == null)
        {
            return null;
        }
        int isPoint = product.IsPoint ? 1 : 0;
        int isGift = product.IsGift ? 1 : 0;
        // IsCustomerDiscount was read as true only for 1, so any other SDK value returns here as
        // 0.
        int isCustomerDiscount = product.IsCustomerDiscount ? 1 : 0;
        // CreatedDate and UpdatedDate are copied back as they are.
        return new SdkProduct
        {
            Uid = product.Uid,
            Id = product.Id,
            Enable = product.Enable,
            CreatedDate = product.CreatedDate,
            UpdatedDate = product.UpdatedDate,
            CategoryId = product.Category == null ? EntityBase.ID_NONE : product.Category.Id,
            SupplierId = product.Supplier == null ? EntityBase.ID_NONE : product.Supplier.Id,
            Name = product.Name,
            Barcode = product.Barcode,
            BuyPrice = product.BuyPrice,
            SellPrice = product.SellPrice,
            Stock = product.Stock,
            MaxStock = product.MaxStock,
            MinStock = product.MinStock,
            Pinyin = product.Pinyin,
            SellPrice2 = product.SellPrice2,
            CustomerPrice = product.CustomerPrice,
            ProductionDate = product.ProductionDate,
            ShelfLife = product.ShelfLife,
            BaseUnitName = product.BaseUnitName,
            PluCode = product.PluCode,
            Attribute1 = product.Attribute1,
            Attribute2 = product.Attribute2,
            Attribute3 = product.Attribute3,
            Attribute4 = product.Attribute4,
            IsCustomerDiscount = isCustomerDiscount,
            IsPoint = isPoint,
            IsGift = isGift,
            Description = product.Description
        };
    }

    public static List<ProductImage> ConvertProductImages(List<SdkProductImage> sdkImages)
    {
        List<ProductImage> images = new List<ProductImage>();
        if (sdkImages == null || sdkImages.Count <= 0)
        {
            return images;
        }
        foreach (SdkProductImage sdkImage in sdkImages)
        {
            images.Add(ConvertProductImage(sdkImage));
        }
        return images;
    }

    /// <summary>
    /// IsCover, Path and every other field are copied unchanged, with no conversion applied.
    /// </summary>
    public static ProductImage ConvertProductImage(SdkProductImage sdkImage)
    {
        if (sdkImage == null)
        {
            return null;
        }
        return new ProductImage
        {
            Uid = sdkImage.Uid,
            Id = sdkImage.Id,
            Enable = sdkImage.Enable,
            CreatedDate = sdkImage.CreatedDate,
            UpdatedDate = sdkImage.UpdatedDate,
            ProductId = sdkImage.ProductId,
            Path = sdkImage.Path,
            IsCover = sdkImage.IsCover
        };
    }
}
