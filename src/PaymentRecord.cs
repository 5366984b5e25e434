/// <summary>
/// Holds a payer id, a payee id and an amount; the ids use get and set methods, the amount a
/// property.
/// </summary>
internal sealed class PaymentRecord
{
	private long payerId;

	private long payeeId;

	public PaymentRecord() { }

	public long GetPayerId()
	{
		return this.payerId;
	}

	public void SetPayerId(long value)
	{
		this.payerId = value;
	}

	public long GetPayeeId()
	{
		return this.payeeId;
	}

	public void SetPayeeId(long value)
	{
		this.payeeId = value;
	}

	public decimal Amount { get; set; }
}
