/*
 * Converts stock flow records both ways between the app model (StockFlowRecord with StockFlowItem)
 * and the SDK transfer objects (SdkStockFlow with SdkStockFlowItem). The list methods return a new
 * empty list for null or empty input. Otherwise they map each element through the single-object
 * method, which returns null for a null element, so an output list has the same length as its
 * input and may contain nulls. Header mapping copies scalar fields one to one and converts the
 * nested items with the matching list overload. Item mapping flattens the product, supplier and
 * unit conversion into ids and names on the way out, and rebuilds bare objects that hold only
 * those values on the way back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using App.Customers;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class StockFlowMapper
{
    public StockFlowMapper()
    {
    }

    /// <summary>
    /// All four list converters share this name and are chosen by argument type; this one turns app
    /// stock flows into SDK ones.
    /// </summary>
    public static List<SdkStockFlow> ToSdkStockFlowItems(List<StockFlowRecord> stockFlows)
    {
        List<SdkStockFlow> result = new List<SdkStockFlow>();
        // Both null and empty input give a new empty list, never null, so callers can enumerate
        // the result directly.
        if (stockFlows == null || stockFlows.Count <= 0)
        {
            return result;
        }
        foreach (StockFlowRecord stockFlow in stockFlows)
        {
            SdkStockFlow sdkStockFlow = ToSdkStockFlow(stockFlow);
            // A null element maps to null and is still added, so the output keeps one entry per
            // input, in the same order.
            result.Add(sdkStockFlow);
        }
        return result;
    }

    public static SdkStockFlow ToSdkStockFlow(StockFlowRecord stockFlow)
    {
        if (stockFlow == null)
        {
            return null;
        }
        // StockFlowItems must not be null, because it is copied with ToList before the
        // List<StockFlowItem> overload maps it into SdkStockFlowItems.
        return new SdkStockFlow()
        {
            Uid = stockFlow.Uid,
            Id = stockFlow.Id,
            Enable = stockFlow.Enable,
            CreatedDate = stockFlow.CreatedDate,
            UpdatedDate = stockFlow.UpdatedDate,
            Sn = stockFlow.Sn,
            Datetime = stockFlow.Datetime,
            StockFlowType = stockFlow.StockFlowType,
            FromUserId = stockFlow.FromUserId,
            FromCompany = stockFlow.FromCompany,
            ToUserId = stockFlow.ToUserId,
            ToCompany = stockFlow.ToCompany,
            TotalQuantity = stockFlow.TotalQuantity,
            TotalAmount = stockFlow.TotalAmount,
            TotalPaidQuantity = stockFlow.TotalPaidQuantity,
            PaidMoney = stockFlow.PaidMoney,
            VarianceConfirmation = stockFlow.VarianceConfirmation,
            NeedConfirm = stockFlow.NeedConfirm,
            CashierName = stockFlow.CashierName,
            ConfirmedCashierName = stockFlow.ConfirmedCashierName,
            ConfirmedRemarks = stockFlow.ConfirmedRemarks,
            ConfirmedDatetime = stockFlow.ConfirmedDatetime,
            ProductRequestId = stockFlow.ProductRequestId,
            Remarks = stockFlow.Remarks,
            Status = stockFlow.Status,
            SdkStockFlowItems = ToSdkStockFlowItems(stockFlow.StockFlowItems.ToList())
        };
    }

    /// <summary>
    /// The List&lt;StockFlowItem&gt; parameter selects this overload, which maps app items to SDK
    /// items.
    /// </summary>
    public static List<SdkStockFlowItem> ToSdkStockFlowItems(List<StockFlowItem> items)
    {
        List<SdkStockFlowItem> result = new List<SdkStockFlowItem>();
        if (items == null || items.Count <= 0)
        {
            return result;
        }
        foreach (StockFlowItem item in items)
        {
            SdkStockFlowItem sdkItem = ToSdkStockFlowItem(item);
            result.Add(sdkItem);
        }
        return result;
    }

    public static SdkStockFlowItem ToSdkStockFlowItem(StockFlowItem item)
    {
        if (item == null)
        {
            return null;
        }
        // Product, Supplier and ProductUnitExchange must all be set, because their members are
        // read directly. A unit name equal to one StringTable entry is sent as an empty string,
        // and any other name is sent unchanged.
        return new SdkStockFlowItem()
        {
            Uid = item.Uid,
            Id = item.Id,
            Enable = item.Enable,
            CreatedDate = item.CreatedDate,
            UpdatedDate = item.UpdatedDate,
            StockFlowId = item.StockFlowId,
            ProductId = item.Product.Id,
            Barcode = item.Product.Barcode,
            ProductName = item.Product.Name,
            SupplierId = item.Supplier.Id,
            ProductUnitExchangeId = item.ProductUnitExchange.Id,
            ProductUnitName = item.ProductUnitExchange.ProductUnitName == StringTable.Get(-923074964)
                ? string.Empty
                : item.ProductUnitExchange.ProductUnitName,
            BatchNo = item.BatchNo,
            ProductionDate = item.ProductionDate,
            Stock = item.Stock,
            Price = item.Price,
            Quantity = item.Quantity,
            PaidQuantity = item.PaidQuantity,
            Subtotal = item.Subtotal,
            Remarks = item.Remarks
        };
    }

    /// <summary>
    /// Despite its name, this overload goes the other way and turns SDK stock flows back into app
    /// records.
    /// </summary>
    public static List<StockFlowRecord> ToSdkStockFlowItems(List<SdkStockFlow> sdkStockFlows)
    {
        List<StockFlowRecord> result = new List<StockFlowRecord>();
        if (sdkStockFlows == null || sdkStockFlows.Count <= 0)
        {
            return result;
        }
        foreach (SdkStockFlow sdkStockFlow in sdkStockFlows)
        {
            StockFlowRecord stockFlow = ToStockFlow(sdkStockFlow);
            result.Add(stockFlow);
        }
        return result;
    }

    public static StockFlowRecord ToStockFlow(SdkStockFlow sdkStockFlow)
    {
        if (sdkStockFlow == null)
        {
            return null;
        }
        // Items come back through the List<SdkStockFlowItem> overload and are wrapped in a new
        // ObservableCollection, which is empty when the SDK list was null or empty.
        return new StockFlowRecord()
        {
            Uid = sdkStockFlow.Uid,
            Id = sdkStockFlow.Id,
            Enable = sdkStockFlow.Enable,
            CreatedDate = sdkStockFlow.CreatedDate,
            UpdatedDate = sdkStockFlow.UpdatedDate,
            Sn = sdkStockFlow.Sn,
            Datetime = sdkStockFlow.Datetime,
            StockFlowType = sdkStockFlow.StockFlowType,
            FromUserId = sdkStockFlow.FromUserId,
            FromCompany = sdkStockFlow.FromCompany,
            ToUserId = sdkStockFlow.ToUserId,
            ToCompany = sdkStockFlow.ToCompany,
            TotalQuantity = sdkStockFlow.TotalQuantity,
            TotalAmount = sdkStockFlow.TotalAmount,
            TotalPaidQuantity = sdkStockFlow.TotalPaidQuantity,
            PaidMoney = sdkStockFlow.PaidMoney,
            VarianceConfirmation = sdkStockFlow.VarianceConfirmation,
            NeedConfirm = sdkStockFlow.NeedConfirm,
            CashierName = sdkStockFlow.CashierName,
            ConfirmedCashierName = sdkStockFlow.ConfirmedCashierName,
            ConfirmedRemarks = sdkStockFlow.ConfirmedRemarks,
            ConfirmedDatetime = sdkStockFlow.ConfirmedDatetime,
            ProductRequestId = sdkStockFlow.ProductRequestId,
            Remarks = sdkStockFlow.Remarks,
            Status = sdkStockFlow.Status,
            StockFlowItems = new ObservableCollection<StockFlowItem>(ToSdkStockFlowItems(sdkStockFlow.SdkStockFlowItems))
        };
    }

    /// <summary>
    /// Rebuilds app items from SDK items, with the private ToStockFlowItem doing the work for each
    /// item.
    /// </summary>
    public static List<StockFlowItem> ToSdkStockFlowItems(List<SdkStockFlowItem> sdkItems)
    {
        List<StockFlowItem> result = new List<StockFlowItem>();
        if (sdkItems == null || sdkItems.Count <= 0)
        {
            return result;
        }
        foreach (SdkStockFlowItem sdkItem in sdkItems)
        {
            StockFlowItem item = ToStockFlowItem(sdkItem);
            result.Add(item);
        }
        return result;
    }

    private static StockFlowItem ToStockFlowItem(SdkStockFlowItem sdkItem)
    {
        if (sdkItem == null)
        {
            return null;
        }
        // Only Id, Barcode and Name are known from the SDK item, so the product built here carries
        // just those three values.
        Product2 product = new Product2()
        {
            Id = sdkItem.ProductId,
            Barcode = sdkItem.Barcode,
            Name = sdkItem.ProductName
        };
        // Supplier and unit conversion are also built with only their id and, for the unit, its
        // name. A unit name that was sent out as empty stays empty here and is not turned back
        // into the StringTable entry.
        return new StockFlowItem()
        {
            Uid = sdkItem.Uid,
            Id = sdkItem.Id,
            Enable = sdkItem.Enable,
            CreatedDate = sdkItem.CreatedDate,
            UpdatedDate = sdkItem.UpdatedDate,
            StockFlowId = sdkItem.StockFlowId,
            Product = product,
            Supplier = new Supplier() { Id = sdkItem.SupplierId },
            ProductUnitExchange = new ProductUnitConversion()
            {
                Id = sdkItem.ProductUnitExchangeId,
                ProductUnitName = sdkItem.ProductUnitName
            },
            BatchNo = sdkItem.BatchNo,
            ProductionDate = sdkItem.ProductionDate,
            Stock = sdkItem.Stock,
            Price = sdkItem.Price,
            Quantity = sdkItem.Quantity,
            PaidQuantity = sdkItem.PaidQuantity,
            Subtotal = sdkItem.Subtotal,
            Remarks = sdkItem.Remarks
        };
    }
}
