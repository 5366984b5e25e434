/// <summary>
/// 显示规则控制器
/// </summary>
internal sealed class ProductNameFormatter
{
    public ProductNameFormatter()
    {

    }

    public static string FormatDisplayName(Product2 product)
    {
        string productName = product.Name;
        // Attributes are appended only for Industry 103 when both are non-empty and neither is the
        // literal "null" or "Null"; name Tee with Red and L becomes Tee(Red,L). product must be
        // non-null.
        if (AppSession.GetInstance().Industry == 103 && !string.IsNullOrEmpty(product.Attribute1) && !string.IsNullOrEmpty(product.Attribute2) && product.Attribute1 != ("null") && product.Attribute1 != ("Null") && product.Attribute2 != ("null") && product.Attribute2 != ("Null"))
        {
            productName = productName + '(' + product.Attribute1 + ',' + product.Attribute2 + ')';
        }

        return productName;
    }
}
