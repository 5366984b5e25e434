using System.Text;

///  <summary>
///  商品标签文本：名称、条码、销售价格，各占一行
///  </summary>
internal sealed class ProductLabelText : LocalizedTextBase
{

    Product2 Product;
    public ProductLabelText(Product2 entity)
    {
        this.Product = entity;
    }

    public override string GetDisplayName()
    {
        return string.Empty;
    }

    public override string GetDescription()
    {
        if (this.Product == null)
        {
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder();
        builder.AppendLine(this.Product.Name);
        builder.AppendLine("条码:" + this.Product.Barcode);
        builder.AppendLine(string.Format("售价:{0:0.00}", this.Product.SellPrice));
        return builder.ToString();
    }

}
