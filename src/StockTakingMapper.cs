using System.Collections.Generic;
using App.Customers;
using Dortetia.Pos.App.Sdk.Vo;

/// <summary>
/// 盘点单转换：本地盘点单转为上传服务器的 SDK 对象
/// </summary>
internal sealed class StockTakingMapper
{
    public static SdkStockTaking ToSdkStockTaking(StockTakingRecord record)
    {
        if (record == null)
        {
            return null;
        }
        List<SdkStockTakingItem> items = new List<SdkStockTakingItem>();
        foreach (StockTakingItem item in record.StockTakingItems)
        {
            items.Add(new SdkStockTakingItem()
            {
                Uid = item.Uid,
                Id = item.Id,
                Enable = item.Enable,
                CreatedDate = item.CreatedDate,
                UpdatedDate = item.UpdatedDate,
                ProductId = item.ProductId,
                TakingUnitId = item.TakingUnitId,
                newStock = item.TakingStock
            });
        }
        return new SdkStockTaking()
        {
            Uid = record.Uid,
            Id = record.Id,
            Enable = record.Enable,
            CreatedDate = record.CreatedDate,
            UpdatedDate = record.UpdatedDate,
            Datetime = record.Datetime,
            StartTime = record.StartTime,
            EndTime = record.EndTime,
            StockTakingType = record.StockTakingType,
            StockTakingMethod = record.StockTakingMethod,
            ZeroSubmit = record.IsZeroSubmit ? 1 : 0,
            MissingGoods = record.MissingGoods,
            CashierNumber = record.CashierNumber,
            Remarks = record.Remarks,
            SdkStockTakingItems = items
        };
    }
}
