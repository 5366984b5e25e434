/*
 * Holds one promotion calculation's context, a cart built from its coupon order's charge items,
 * and a lazily made copy of its line items; the active flag is read and written straight through
 * to the wrapped context.
 */
using System.Collections.Generic;

/// <summary>
/// 优惠计算上下文
/// </summary>
internal sealed class SessionContext {

    private PromotionContext session;
    private PromotionCart cart;
    private List<PricedItem> items;

    public SessionContext(PromotionContext context) {
        SetSession(context);
        SetCart(new PromotionCart(GetSession().GetCouponOrder().chargeInfo.Items));
    }

    public PromotionContext GetSession() {
        return session;
    }

    private void SetSession(PromotionContext context) {
        session = context;
    }

    public PromotionCart GetCart() {
        return cart;
    }

    private void SetCart(PromotionCart value) {
        cart = value;
    }

    public List<PricedItem> GetItems() {
        if (items == null) {
            // The items are cloned on the first call and cached, so later changes to the context's
            // items are not seen here.
            items = LineItemHelper.CloneLines(GetSession().GetItems());
        }
        return items;
    }

    public bool IsActive() {
        return GetSession().Active;
    }

    public void SetActive(bool active) {
        GetSession().Active = active;
    }
}
