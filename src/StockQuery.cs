/*
 * Public-field holder for stock filter values; MinPrice may be null, MaxPrice cannot, and Items
 * starts empty.
 */
using System.Collections.Generic;

internal sealed class StockQuery
{
    public long ProductId;

    public long CategoryId;

    public decimal? MinPrice;

    public decimal MaxPrice;

    public long WarehouseId;

    public List<RecordStamp> Items = new List<RecordStamp>();

    public StockQuery()
    {
    }
}
