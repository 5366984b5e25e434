/*
 * Provides shared services, state flags and permission checks for settings view models. The
 * constructor fetches the UserService, AppState, ItemRepository and AppSession singletons,
 * prepares a toast notifier and stores the dialog coordinator, then subscribes to AppContext so
 * that a change to one specific property calls CurrentMode. CurrentMode raises PropertyChanged for
 * every Has...Auth property. Those properties compute their answer on each read by asking
 * Authorizer whether the current cashier holds a keyed permission, so bound views refresh only
 * after that notification. GetAuthState turns a stored setting into true, false or null.
 */
using System;
using App.Customers;

/// <summary>
/// Abstract, so only derived view models are created; they inherit the permission properties and
/// may override CurrentMode.
/// </summary>
abstract internal class SettingsViewModelBase : ValidatableViewModel
{
    /// <summary>
    /// The initializer runs in this class's constructor, so the logger is named after
    /// SettingsViewModelBase even for derived classes.
    /// </summary>
    protected log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    protected readonly ToastNotifications.Notifier notifier;
    protected readonly MahApps.Metro.Controls.Dialogs.IDialogCoordinator dialogCoordinator;

    /// <summary>
    /// These are public fields, so assigning them raises no notification; because the permission
    /// properties read Authorizer on each access, replacing it changes their results without
    /// telling the view.
    /// </summary>
    public UserService Authorizer;
    public AppState SettingStore;
    public ItemRepository Navigator;
    public SettingsViewModelBase(MahApps.Metro.Controls.Dialogs.IDialogCoordinator dialogCoordinator)
    {
        // The notifier is created with an empty configuration and then cleared of all messages
        // before use.
        notifier = new ToastNotifications.Notifier(cfg =>
        { });
        notifier.ClearMessages(new ToastNotifications.Lifetime.Clear.ClearAll());
        this.dialogCoordinator = dialogCoordinator;
        Authorizer = UserService.GetInstance();
        SettingStore = AppState.GetInstance();
        Navigator = ItemRepository.GetInstance();
        // Field initializers run before this body, so AppContext already holds the AppSession
        // instance here. The handler stays attached to that object, and assigning a new AppContext
        // later does not move it. Only the property name from the lookup triggers CurrentMode;
        // every other change is ignored.
        AppContext.PropertyChanged += (ss, ee) => { if (ee.PropertyName == StringTable.edr(-923102012)) { CurrentMode(); } };
    }

    /// <summary>
    /// Starts true, while the other flags start false.
    /// </summary>
    private bool _IsOpen = true;
    public bool IsOpen
    {
        get { return _IsOpen; }
        set
        {
            // Raises PropertyChanged only on an actual change, so assigning the same value again
            // notifies nothing; the other flags follow the same pattern.
            if (_IsOpen != value)
            {
                _IsOpen = value;
                this.RaisePropertyChanged(() => IsOpen);
            }
        }
    }

    private bool _IsNexting;
    public bool IsNexting
    {
        get { return _IsNexting; }
        set
        {
            if (_IsNexting != value)
            {
                _IsNexting = value;
                this.RaisePropertyChanged(() => IsNexting);
            }
        }
    }


    private bool _Successed;
    public bool Successed
    {
        get { return _Successed; }
        set
        {
            if (_Successed != value)
            {
                _Successed = value;
                this.RaisePropertyChanged(() => Successed);
            }
        }
    }


    private bool _SubmitSuccessed;
    public bool SubmitSuccessed
    {
        get { return _SubmitSuccessed; }
        set
        {
            if (_SubmitSuccessed != value)
            {
                _SubmitSuccessed = value;
                this.RaisePropertyChanged(() => SubmitSuccessed);
            }
        }
    }

    /// <summary>
    /// Defaults to the AppSession singleton; the constructor's subscription depends on this being
    /// set first.
    /// </summary>
    private AppSession appContext = AppSession.GetInstance();
    public AppSession AppContext
    {
        get { return appContext; }
        set
        {
            if (appContext != value)
            {
                appContext = value;
                this.RaisePropertyChanged(() => AppContext);
            }
        }
    }

    /// <summary>
    /// Looks up a CodeEntry by type id through SettingStore. It returns true when the Value equals
    /// the first lookup string and false when it equals the second; a missing entry or any other
    /// value gives null. Within the guard, the return expression can only be true for the first
    /// string.
    /// </summary>
    public bool? GetAuthState(int id)
    {
        CodeEntry tb = SettingStore.GetEntityByDataType(id);
        if (tb != null)
        {
            if (tb.Value == StringTable.edr(-923104442) || tb.Value == StringTable.edr(-923101962)) return (tb.Value == StringTable.edr(-923104442));
        }
        return null;
    }

    /// <summary>
    /// Notifies all 33 permission properties so bindings re-read them; an override that does not
    /// call this version leaves views showing stale permissions.
    /// </summary>
    protected virtual void CurrentMode()
    {


        this.RaisePropertyChanged(() => HasEnableCheckOutAuth);
        this.RaisePropertyChanged(() => HasDisableCheckOutForNoBarcodeAuth);
        this.RaisePropertyChanged(() => HasEditProductAuth);
        this.RaisePropertyChanged(() => HasItemDiscountAuth);
        this.RaisePropertyChanged(() => HasWholeTicketDiscountAuth);
        this.RaisePropertyChanged(() => HasModifyProductStockAuth);
        this.RaisePropertyChanged(() => HasFrontendPurchaseAuth);
        this.RaisePropertyChanged(() => HasFrontendOrderGoodsAuth);
        this.RaisePropertyChanged(() => HasFrontendReturnGoodsAuth);
        this.RaisePropertyChanged(() => HasCancelTicketAuth);
        this.RaisePropertyChanged(() => HasBlindHandAuth);
        this.RaisePropertyChanged(() => HasShowHandoverDetailAuth);
        this.RaisePropertyChanged(() => HasCustomerRechargeAuth);
        this.RaisePropertyChanged(() => HasEditCustomerAuth);
        this.RaisePropertyChanged(() => HasQueryCustomerWithNoCardAuth);
        this.RaisePropertyChanged(() => HasWholesaleModeAuth);
        this.RaisePropertyChanged(() => HasReturnCardAuth);
        this.RaisePropertyChanged(() => HasDeletePendingTicketAuth);
        this.RaisePropertyChanged(() => HasStockTakingAuth);
        this.RaisePropertyChanged(() => HasShowStockAuth);
        this.RaisePropertyChanged(() => HasQueryChainInventoryAuth);
        this.RaisePropertyChanged(() => HasOpenMoneyBoxAuth);
        this.RaisePropertyChanged(() => HasNotShowBackstageEntranceAuth);
        this.RaisePropertyChanged(() => HasShowPriceProfitAuth);
        this.RaisePropertyChanged(() => HasRepairPrintTicketAuth);
        this.RaisePropertyChanged(() => HasSystemManageAuth);
        this.RaisePropertyChanged(() => HasEditBuyPriceAuth);
        this.RaisePropertyChanged(() => HasDisableReportedLossAuth);
        this.RaisePropertyChanged(() => HasDisableDailyAuth);
        this.RaisePropertyChanged(() => HasDisableGiftAuth);
        this.RaisePropertyChanged(() => HasCancelAccountAuth);
        this.RaisePropertyChanged(() => HasPassProductDelayAuth);
        this.RaisePropertyChanged(() => HasDisableNewCustomerAuth);

    }
    /// <summary>
    /// Each permission property is evaluated on every read and caches nothing; they differ only in
    /// the key passed to CurrentCashierHasPermission.
    /// </summary>
    public bool HasEnableCheckOutAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101954)); } }
    public bool HasDisableCheckOutForNoBarcodeAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923102050)); } }
    public bool HasEditProductAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923102037)); } }
    public bool HasItemDiscountAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923102140)); } }
    public bool HasWholeTicketDiscountAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923102106)); } }
    /// <summary>
    /// Needs both the cashier permission and stored setting 108 to read true, and GetAuthState is
    /// not called when the permission is missing. A null state, as when no entry exists, does not
    /// equal true, so it yields false.
    /// </summary>
    public bool HasModifyProductStockAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923102197)) ? this.GetAuthState(108) == true : false; } }
    public bool HasFrontendPurchaseAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923102161)); } }
    public bool HasFrontendOrderGoodsAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101747)); } }
    public bool HasFrontendReturnGoodsAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101807)); } }
    public bool HasCancelTicketAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101766)); } }
    public bool HasBlindHandAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101868)); } }
    public bool HasShowHandoverDetailAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101837)); } }
    public bool HasCustomerRechargeAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101929)); } }
    public bool HasEditCustomerAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101899)); } }
    public bool HasQueryCustomerWithNoCardAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101481)); } }
    public bool HasWholesaleModeAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101444)); } }
    public bool HasReturnCardAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101537)); } }
    public bool HasDeletePendingTicketAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101509)); } }
    public bool HasStockTakingAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101604)); } }
    public bool HasShowStockAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101575)); } }
    public bool HasQueryChainInventoryAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101676)); } }
    public bool HasOpenMoneyBoxAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101639)); } }
    public bool HasNotShowBackstageEntranceAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101221)); } }
    public bool HasShowPriceProfitAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101215)); } }
    public bool HasRepairPrintTicketAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101306)); } }
    public bool HasSystemManageAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101275)); } }
    public bool HasEditBuyPriceAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101369)); } }
    public bool HasDisableReportedLossAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101343)); } }
    public bool HasDisableDailyAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101430)); } }
    public bool HasDisableGiftAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923101404)); } }
    public bool HasCancelAccountAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923103039)); } }
    public bool HasPassProductDelayAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923103008)); } }
    public bool HasDisableNewCustomerAuth { get { return Authorizer.CurrentCashierHasPermission(StringTable.edr(-923103098)); } }


}
