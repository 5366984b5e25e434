/*
 * Holds one product line with a barcode auto-property and private sequence number, quantity,
 * remark and label fields. Each field is read by a parameterless method and written by a
 * same-named overload that takes the value.
 */
using System;

sealed class ProductItemLine : PagingFilter
{
    private long sequenceNumber;
    private int quantity;
    private string remark;
    private string label;

    public ProductItemLine()
    {
    }

    public String Barcode
    {
        get;
        set;
    }

    public long SequenceNumber()
    {
        return sequenceNumber;
    }

    public void SequenceNumber(long value)
    {
        sequenceNumber = value;
    }

    public int Quantity()
    {
        return quantity;
    }

    public void Quantity(int value)
    {
        quantity = value;
    }

    public string Remark()
    {
        return remark;
    }

    public void Remark(string value)
    {
        remark = value;
    }

    public string Label()
    {
        return label;
    }

    public void Label(string value)
    {
        label = value;
    }
}
