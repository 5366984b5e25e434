/// <summary>
/// Plain holder of an id with its decimal cost and price.
/// </summary>
internal sealed class PriceSnapshot
{
	public long id;

	public decimal cost;

	public decimal price;

	public PriceSnapshot()
	{
	}
}
