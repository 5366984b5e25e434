/// <summary>
/// 优惠方式：订单明细上每一笔优惠（或标记）的种类
/// </summary>
internal enum DiscountType
{
    Default,
    None,
    NoDiscount,
    Normal,
    ItemDiscount,
    Coupon,
    Manual,
    DISCOUNT,
    PERCENTAGE,
    ID,
    Percent,
    Percentage,
    Amount,
    Gift,
    Free,
    Promotion,
    PromotionBase,
    CustomerPromotion,
    SecondItem,
    SHOP_MANUAL_PROMOTION_TRADE,
    TYPE_PROMOTION_ENTIRE_ORDER_DISCOUNT,
    PROMOTION_ENTIRE_ORDER_MEMBER_DISCOUNT,
    ReduceQuantity,
    Special,
    Excluded,
    Points,
    Member,
    Proportional
}
