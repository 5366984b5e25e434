/// <summary>
/// Holds one sales line's values as public fields. IsActive is true only when Status has a value
/// equal to 1, so a null Status counts as inactive.
/// </summary>
internal sealed class SalesRecord2
{
    public long ReferenceId;
    public int Quantity;
    public int Sequence;
    public System.Nullable<decimal> UnitPrice;
    public System.Nullable<decimal> MinimumCap;
    public System.Nullable<int> Status;
    public System.Nullable<decimal> TaxAmount;
    public decimal TotalAmount;
    public int Rank;
    public System.Nullable<decimal> Rebate;
    public int Priority;

    public bool IsActive()
    {
        return Status.HasValue && Status.Value == 1;
    }

}
