/// <summary>
/// Turns the line text in Code into CountedRecord entries on first request and caches them; each
/// record takes its Id and Weight from a parsed line and its ReferenceId from TicketId.
/// </summary>
internal sealed class CartContext
{
    private System.Collections.Generic.List<CountedRecord> details;
    public long OrderId;
    public long TicketId;
    public decimal Total;
    public string Code;
    public decimal Amount;
    public CartContext()
	{
	}
    public System.Collections.Generic.List<CountedRecord> GetDetails()
	{
        // The list is built once, so later changes to Code or TicketId leave the cached list
        // unchanged.
        if (this.details == null)
        {
            this.details = new System.Collections.Generic.List<CountedRecord>();
            System.Collections.Generic.List<PricedItem> lines = LineItemHelper.ParseLines(this.Code);
            foreach (PricedItem line in lines)
            {
                CountedRecord record = new CountedRecord();
                record.Id = line.Id;
                record.ReferenceId = this.TicketId;
                record.Weight = line.Weight;
                this.details.Add(record);
            }
        }
        return this.details;
	}
}
