namespace Resources
{
    /// <summary>
    /// 小票打印文字
    /// </summary>
    internal static class Print
    {
        public const string Change = "找零";
        public const string CouponBarCode = "优惠券码";
        public const string Discount = "折";
    }
}
