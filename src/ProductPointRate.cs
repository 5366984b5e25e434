/*
 * Entity pairing a product id with its PointExchangeOneProduct decimal value.
 */
using App.Customers;

internal sealed class ProductPointRate : EntityBase
{
	public ProductPointRate() { }

	public decimal PointExchangeOneProduct { get; set; }

	public long ProductId { get; set; }
}
