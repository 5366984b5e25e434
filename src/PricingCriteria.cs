using System;
using System.Collections.Generic;

/// <summary>
/// 计价查询条件
/// </summary>
sealed class PricingCriteria
{
    /// <summary>
    /// 门店编号
    /// </summary>
    public Nullable<long> storeId;

    /// <summary>
    /// 最低金额
    /// </summary>
    public decimal minimumAmount;

    /// <summary>
    /// 最高金额
    /// </summary>
    public decimal maximumAmount;

    /// <summary>
    /// 条目列表
    /// </summary>
    private List<OrderDraft> _goods = new List<OrderDraft>();

    public List<OrderDraft> GetItems()
    {
        return this._goods;
    }

    /// <summary>
    /// 获取按排序类型处理后的条目列表
    /// </summary>
    /// <param name="sortType">排序类型</param>
    /// <returns></returns>
    public List<OrderDraft> GetItemsSorted(SortMode sortType)
    {
        // The returned list is the internal one, not a copy; changes by the caller alter this
        // criteria object.
        List<OrderDraft> goods = this.GetItems();
        if (SortMode.DEFAULT == sortType)
        {
            //默认排序不作处理，直接返回
            return goods;
        }
        // Any mode other than DEFAULT takes the same path, so new SortMode values behave like the
        // non-default sort unless handled here.
        return BillingCalculator.SplitByAmount(goods);
    }
}
