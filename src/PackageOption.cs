/// <summary>
/// Entity carrying a package name and an option quantity as plain get/set properties, with no
/// checks on either value.
/// </summary>
internal sealed class PackageOption : App.Customers.EntityBase
{
    private string packageName;
    private int optionQuantity;

    public string PackageName
    {
        get { return packageName; }
        set { packageName = value; }
    }

    public int OptionQuantity
    {
        get { return optionQuantity; }
        set { optionQuantity = value; }
    }
}
