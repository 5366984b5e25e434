/*
 * Converts SDK case-product records into the app's CaseItem and CaseProduct models. The two list
 * methods create a fresh list, return it empty for null or empty input, and otherwise call the
 * matching single-item method once per element. Output order therefore follows input order. The
 * single-item methods copy fields one to one and change only the nullable unit ids, which become
 * plain long values.
 */
using System.Collections.Generic;
using App.Customers;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class CaseProductMapper
{

    public CaseProductMapper()
    {

    }

    /// <summary>
    /// 返回 商品组合明细 数据模型
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public static List<CaseItem> MapItems(List<SdkCaseProductItem> item)
    {
        // A new list is returned on every call, even for null input, so callers never receive null
        // from this method.
        List<CaseItem> modelList = new List<CaseItem>();
        if (item == null || item.Count <= 0)
        {
            return modelList;
        }

        CaseItem caseItemProduct;

        foreach (SdkCaseProductItem sdk in item)
        {
            // A null element makes MapItem return null, and that null is still added, so the
            // result can hold nulls at the same positions as the input.
            caseItemProduct = MapItem(sdk);

            modelList.Add(caseItemProduct);
        }

        return modelList;
    }


    /// <summary>
    /// 返回单个 商品组合明细 数据模型
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public static CaseItem MapItem(SdkCaseProductItem item)
    {
        if (item == null)
        {
            return null;
        }

        // A missing unit id becomes EntityBase.ID_NONE; a present one is unwrapped, e.g. 12 stays
        // 12.
        long newProductUnitId = (item.CaseItemProductUnitId == null ? EntityBase.ID_NONE : item.CaseItemProductUnitId.Value);

        //返回结果
        CaseItem itemProduct2 = new CaseItem()
        {
            Uid = item.Uid,
            Id = item.Id,
            Enable = item.Enable,
            CreatedDate = item.CreatedDate,
            UpdatedDate = item.UpdatedDate,
            CaseProductId = item.CaseProductId,

            CaseItemProductId = item.CaseItemProductId,
            CaseItemProductUnitId = newProductUnitId,//现修正为非空字段
            CaseItemProductQuantity = item.CaseItemProductQuantity,
        };

        return itemProduct2;
    }

    /// <summary>
    /// 返回 商品组合单位 数据模型
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public static List<CaseProduct> MapProducts(List<SdkCaseProduct> item)
    {
        List<CaseProduct> modelList = new List<CaseProduct>();
        if (item == null || item.Count <= 0)
        {
            return modelList;
        }

        CaseProduct caseItemProduct;

        foreach (SdkCaseProduct sdk in item)
        {
            // As in MapItems, a null input element yields a null entry in the result list.
            caseItemProduct = MapProduct(sdk);

            modelList.Add(caseItemProduct);
        }

        return modelList;
    }

    /// <summary>
    /// 返回单个 商品组合单位 数据模型
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public static CaseProduct MapProduct(SdkCaseProduct item)
    {
        if (item == null)
        {
            return null;
        }

        // Unlike MapItem, a missing unit id becomes the literal 0 here rather than
        // EntityBase.ID_NONE.
        long productUnitId = (item.CaseProductUnitId == null ? 0 : item.CaseProductUnitId.Value);

        CaseProduct product2 = new CaseProduct()
        {
            Uid = item.Uid,
            Id = item.Id,
            Enable = item.Enable,
            CreatedDate = item.CreatedDate,
            UpdatedDate = item.UpdatedDate,
            CaseProductId = item.CaseProductId,
            CaseProductUnitId = productUnitId,//现修正为非空字段
        };

        return product2;
    }
}
