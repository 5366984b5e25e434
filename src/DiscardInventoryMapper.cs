using System.Collections.Generic;
using App.Customers;
using Dortetia.Pos.App.Sdk.Vo;

/// <summary>
/// 报损单转换：本地报损单转为上传服务器的 SDK 对象
/// </summary>
internal sealed class DiscardInventoryMapper
{
    public static SdkDiscardInventory ToSdkDiscardInventory(DiscardRecord record)
    {
        if (record == null)
        {
            return null;
        }
        List<SdkDiscardInventoryItem> items = new List<SdkDiscardInventoryItem>();
        foreach (InventoryDiscard item in record.DiscardInventoryItems)
        {
            items.Add(new SdkDiscardInventoryItem()
            {
                Uid = item.Uid,
                Id = item.Id,
                Enable = item.Enable,
                CreatedDate = item.CreatedDate,
                UpdatedDate = item.UpdatedDate,
                ProductId = item.Product.Id,
                ProductUnitId = item.ProductUnitExchange == null ? EntityBase.ID_NONE : item.ProductUnitExchange.ProductUnitId,
                Quantity = item.Quantity,
                Reason = item.Reason
            });
        }
        return new SdkDiscardInventory()
        {
            Uid = record.Uid,
            Id = record.Id,
            Enable = record.Enable,
            CreatedDate = record.CreatedDate,
            UpdatedDate = record.UpdatedDate,
            Datetime = record.Datetime,
            CashierNumber = record.CashierNumber,
            Remarks = record.Remarks,
            SdkDiscardInventoryItems = items
        };
    }
}
