/// <summary>
/// 销售界面的提示文字和标题。各项的文字即其名称，与销售界面的提示消息（ShowWarning）写法一致
/// </summary>
internal static class Contents
{
    public const string NotInUse = "NotInUse";

    public const string Cashier_FrontendMain_ClerkReturnGoods = "Cashier_FrontendMain_ClerkReturnGoods";

    public const string Cashier_FrontendMain_ClerkReturnGoodsWholesale = "Cashier_FrontendMain_ClerkReturnGoodsWholesale";

    public const string Cashier_FrontendMain_Clerk = "Cashier_FrontendMain_Clerk";

    public const string Cashier_FrontendMain_ClerkWholesale = "Cashier_FrontendMain_ClerkWholesale";

    public const string Frontend_AddHangOrder = "Frontend_AddHangOrder";

    public const string FrontendReturn_NextButtonText = "FrontendReturn_NextButtonText";

    public const string Frontend_Next_Retail = "Frontend_Next_Retail";

    public const string Frontend_Next_Wholesale = "Frontend_Next_Wholesale";

    public const string FrontendMain_ShowSwitchSaleModeTips = "FrontendMain_ShowSwitchSaleModeTips";

    public const string Common_TipsTitle = "Common_TipsTitle";

    public const string FrontendMain_LockScreenLoginButtonText = "FrontendMain_LockScreenLoginButtonText";

    public const string FrontendMain_LockScreenLoginMessage = "FrontendMain_LockScreenLoginMessage";

    public const string FrontendMain_LockScreenLoginMessage1 = "FrontendMain_LockScreenLoginMessage1";

    public const string FrontendMain_LockScreenLoginMessageTryAgain = "FrontendMain_LockScreenLoginMessageTryAgain";

    public const string ControlResource_DialogAffirmativeButtonText = "ControlResource_DialogAffirmativeButtonText";

    public const string FrontendAddHangOrder_NotItemsOfHangOrderDiscardTips = "FrontendAddHangOrder_NotItemsOfHangOrderDiscardTips";

    public const string FrontendAddHangOrder_HasItemsOfHangOrderDiscardTips = "FrontendAddHangOrder_HasItemsOfHangOrderDiscardTips";

    public const string FrontendMain_CustomerQueryErrorTips = "FrontendMain_CustomerQueryErrorTips";

    public const string FrontendMain_ItemSelectedTips = "FrontendMain_ItemSelectedTips";

    public const string FrontendMain_NoCustomerRegisterOrNewTips = "FrontendMain_NoCustomerRegisterOrNewTips";

    public const string FrontendMain_NoBarcodePriceSaleName = "FrontendMain_NoBarcodePriceSaleName";
}
