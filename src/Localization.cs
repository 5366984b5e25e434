/// <summary>
/// 收银界面提示文字
/// </summary>
internal static class Localization
{
    public const string LANG_PAY_ACTION = "收银";
    public const string LANG_REFUND_ACTION = "退货";
    public const string LANG_EXCHANGE_ORDER = "换货";
    public const string LANG_REFUND_RETURN_ORDER = "退单";
    public const string LANG_EXCHANGE_TO_ORDER = "换单";

    /// <summary>
    /// 整单折扣输入此词时抹去零头
    /// </summary>
    public const string LANG_WHOLE_DISCOUNT_CHINA = "抹零";

    public const string LANG_NO_AUTH_WARING_MSG_ON_ORDER_DISCOUNT = "没有整单折扣权限！";
    public const string LANG_INVALID_INPUT_ALERT = "输入无效！";
    public const string LANG_INVALID_ENTIRE_DISCOUNT_MSG = "整单金额无效！";
    public const string PLEASE_INPUT_COUPON_CODE = "请输入优惠券码！";
    public const string CHECKING_LOADING_TEXT = "正在验证...";
    public const string LANG_COUPON_CODE_BB86 = "优惠券：";
    public const string SUPERINTENDENT_AUTH = "主管授权";
}
