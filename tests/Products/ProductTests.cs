using System;
using App.Customers;
using Xunit;

/// <summary>
/// The product rules that run without WPF: the checks the add and edit dialogs bind and the label
/// text.
/// </summary>
public sealed class ProductTests
{
    [Fact]
    public void ANewProductIsRefusedUntilItsNameAndBarcodeAreGivenAndEveryBoundFieldPasses()
    {
        // The add dialog starts from this product; its submit command asks IsValidated.
        Product2 product = new Product2 { Category = new Category { Id = EntityBase.ID_NONE }, Enable = 1, IsCustomerDiscount = true };

        Assert.Equal("[商品名称]不能为空！", product["Name"]);
        Assert.Equal("[条码]不能为空！", product["Barcode"]);
        product.Barcode = "6901 234";
        Assert.Equal("[条码]格式不正确！有效字符：A-Z、a-z、0-9、-", product["Barcode"]);
        Assert.False(product.IsValidated);

        product.Name = "Milk";
        product.Barcode = "6901234";
        product.SellPrice = 3.5m;
        foreach (string field in new[] { "Name", "Barcode", "Pinyin", "BuyPrice", "SellPrice", "Stock" })
        {
            Assert.Null(product[field]);
        }
        // Description has a length rule too, and has not been checked yet.
        Assert.False(product.IsValidated);
        Assert.Null(product["Description"]);
        Assert.True(product.IsValidated);
    }

    [Fact]
    public void ALabelHoldsTheNameBarcodeAndSellPriceOneALine()
    {
        Product2 product = new Product2 { Name = "Milk", Barcode = "6901234", SellPrice = 3.5m };

        Assert.Equal("Milk" + Environment.NewLine + "条码:6901234" + Environment.NewLine + "售价:3.50" + Environment.NewLine,
            new ProductLabelText(product).GetDescription());
        Assert.Equal(string.Empty, new ProductLabelText(null).GetDescription());
    }
}
