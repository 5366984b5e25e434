/*
 * Plain data holder for one sales record: public fields only, with no validation or behavior.
 */
using System;

internal sealed class SalesRecord
{
    public long SaleId;
    public int Status;
    public long CustomerId;
    public string CustomerName;
    public int Quantity;
    public int ItemCount;
    public int DiscountType;
    public decimal TotalAmount;
    public string Code;
    public int Grade;
    public int Level;
    public DateTime CreatedAt;
    public DateTime UpdatedAt;
    public string Note;
    public decimal Price;
    public string Memo;
    /// <summary>
    /// The only nullable field; it defaults to null, while the other numeric fields default to
    /// zero.
    /// </summary>
    public long? ParentSaleId;
    public long SortOrder;
    public int Sequence;
    public int Rank;
    public int Priority;
    public int Stage;
}
