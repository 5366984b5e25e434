/// <summary>
/// Public mutable fields holding one ticket's ids, amounts and refund flag.
/// </summary>
internal sealed class TicketSummary
{
    public long orderId;
    public long customerId;
    public decimal amount;
    public decimal discount;
    public bool isRefund;
    public long ticketId;
    public long storeId;
}
