using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Mutable holder for an order's coupons and payment amounts; the payment list is public and must
/// be assigned before SetPaymentAmount is used, or it throws.
/// </summary>
internal sealed class CouponOrderBuilder {
    public List<ItemSummary> paymentItems;
    public bool isPromotionApplied;
    public bool isNewCustomer;
    public ItemHolder chargeInfo;
    public bool isRefund;
    public List<CouponCodeInfo> coupons = new List<CouponCodeInfo>();
    public CustomerInfo customerInfo;
    public DateTime createdAt;
    public decimal? discountAmount;
    public List<long> couponIds;
    public decimal? payAmount;
    public QuotaTracker orderInfo = new QuotaTracker();
    public PromotionContext discountInfo;
    public List<PricedItem> productItems = new List<PricedItem>();
    public List<RecordStamp> serviceItems;
    public DeliveryInfo deliveryInfo;
    public Guide userInfo;
    public bool isCancelled;
    public bool isPaid;
    public decimal? cashAmount;
    public decimal? couponAmount;
    public long orderId;
    public int PriceMode;

    /// <summary>
    /// The names CouponSelector reads: the member, the store, the time the coupons are asked for
    /// (the sale's), and what the order saved, its lines' list amount less the pipeline's total.
    /// </summary>
    public CustomerInfo Member { get { return customerInfo; } }
    public long StoreSubjectId { get { return orderId; } }
    public DateTime BirthdayDate { get { return createdAt; } }

    public decimal GetSavedDiscountPrice() {
        return LineItemHelper.GetTotalWithTax(chargeInfo.Items) - discountInfo.GetTotalAmount();
    }

    public CouponOrderBuilder AddCoupon(long couponId, string code) {
        CouponCodeInfo coupon = new CouponCodeInfo();
        coupon.Code = code;
        coupon.PromotionCouponId = couponId;
        coupons.Add(coupon);
        return this;
    }

    /// <summary>
    /// Returns 0 when there is no coupon list or it is empty, so 0 means "no coupon" to callers.
    /// </summary>
    public long GetFirstCouponId() {
        if (coupons != null && coupons.Count > 0) {
            return coupons[0].PromotionCouponId;
        }
        return 0L;
    }

    /// <summary>
    /// Leaves exactly one coupon with an empty code; a later RemoveCoupon for it must pass an empty
    /// code to match.
    /// </summary>
    public void ReplaceCoupon(long couponId) {
        coupons.Clear();
        AddCoupon(couponId, string.Empty);
    }

    public List<long> GetCouponIds() {
        List<long> ids = new List<long>();
        foreach (CouponCodeInfo coupon in coupons) {
            ids.Add(coupon.PromotionCouponId);
        }
        return ids;
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift entries that are still to be checked; all
    /// duplicates matching both id and code are removed.
    /// </summary>
    public CouponOrderBuilder RemoveCoupon(long couponId, string code) {
        for (int i = coupons.Count - 1; i >= 0; i--) {
            if (coupons[i].PromotionCouponId == couponId && coupons[i].Code == code) {
                coupons.RemoveAt(i);
            }
        }
        return this;
    }

    /// <summary>
    /// Keeps at most one payment entry per label: an existing entry is overwritten rather than
    /// added again, and a new label appends an entry.
    /// </summary>
    public CouponOrderBuilder SetPaymentAmount(string code, decimal amount) {
        ItemSummary item = paymentItems.FirstOrDefault(p => p.Label == code);
        if (item == null) {
            item = new ItemSummary();
            item.Label = code;
            paymentItems.Add(item);
        }
        item.Value = amount;
        return this;
    }
}
