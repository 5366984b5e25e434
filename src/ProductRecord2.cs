/*
 * Holds a product's code, barcode, serial number, quantity and threshold as plain values. Only
 * SerialNumber is a property; the rest use Get/Set method pairs, and none of them raise change
 * notifications.
 */
using GalaSoft.MvvmLight;

internal sealed class ProductRecord2 : PagingFilter
{
    private string code;

    private string barcode;

    private string serialNumber;

    private int quantity;

    private int threshold;

    public ProductRecord2()
    {
    }

    public string GetCode()
    {
        return code;
    }

    public void SetCode(string e)
    {
        code = e;
    }

    public string GetBarcode()
    {
        return barcode;
    }

    public void SetBarcode(string e)
    {
        barcode = e;
    }

    public string SerialNumber
    {
        get
        {
            return serialNumber;
        }
        set
        {
            serialNumber = value;
        }
    }

    public int GetQuantity()
    {
        return quantity;
    }

    /// <summary>
    /// Stores the value as given with no range check, so negatives are kept.
    /// </summary>
    public void SetQuantity(int e)
    {
        quantity = e;
    }

    public int GetThreshold()
    {
        return threshold;
    }

    public void SetThreshold(int e)
    {
        threshold = e;
    }
}
