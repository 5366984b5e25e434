/*
 * Converts request summaries and their item collections into SDK value objects, copying field by
 * field. The list method calls the single-request method for each entry. Each request fills its
 * item list through the item-list method, which calls the single-item method, so one call on the
 * top list converts the whole tree.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using App.Customers;
using Dortetia.Pos.App.Sdk.Vo;

/// <summary>
/// 要货单转换类
/// </summary>
internal sealed class ProductRequestMapper {

    public static List<SdkProductRequest> ToProductRequests(List<ProductRequestSummary> requests) {
        List<SdkProductRequest> result = new List<SdkProductRequest>();
        // A null or empty input gives an empty list rather than null, so callers can iterate the
        // result directly.
        if (requests == null || requests.Count <= 0) {
            return result;
        }
        SdkProductRequest sdkRequest;
        foreach (ProductRequestSummary request in requests) {
            // A null entry maps to null and is still added, so the output keeps the input's count
            // and order.
            sdkRequest = ToProductRequest(request);
            result.Add(sdkRequest);
        }
        return result;
    }

    public static SdkProductRequest ToProductRequest(ProductRequestSummary request) {
        if (request == null) {
            return null;
        }
        return new SdkProductRequest() {
            Uid = request.Uid,
            Id = request.Id,
            Enable = request.Enable,
            CreatedDate = request.CreatedDate,
            UpdatedDate = request.UpdatedDate,
            Datetime = request.Datetime,
            CashierName = request.CashierName,
            TotalQuantity = request.TotalQuantity,
            Remarks = request.Remarks,
            SdkProductRequestItems = ToProductRequestItems(request.ProductRequestItems)
        };
    }

    public static List<SdkProductRequestItem> ToProductRequestItems(ObservableCollection<ProductRequestItem> items) {
        List<SdkProductRequestItem> result = new List<SdkProductRequestItem>();
        if (items == null || items.Count <= 0) {
            return result;
        }
        SdkProductRequestItem sdkItem;
        foreach (ProductRequestItem item in items) {
            sdkItem = ToProductRequestItem(item);
            result.Add(sdkItem);
        }
        return result;
    }

    public static SdkProductRequestItem ToProductRequestItem(ProductRequestItem item) {
        if (item == null) {
            return null;
        }
        // Product name and barcode are read from the item's linked product rather than from the
        // item itself.
        return new SdkProductRequestItem() {
            Uid = item.Uid,
            ProductRequestId = item.ProductRequestId,
            ProductName = item.Product.Name,
            Barcode = item.Product.Barcode,
            Quantity = item.Quantity,
            UnitName = item.UnitName
        };
    }
}
