/*
 * Drives the final checkout step of a sale ticket: it checks that the payments cover the total and
 * charges the first non-cash payment through the payment service. It then checks the ticket out
 * locally, prints it, and either closes or holds the window. Confirm is the centre of the flow: it
 * stamps the ticket through EntityConvert and deep-copies it into printTicket, and that copy is
 * what postLocalTicket saves and the print task prints. PaySuccessed and the base Successed flag
 * carry the results of the two service calls back to Confirm, while IsNexting and IsWaiting block
 * a second confirmation and all key input while one runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using App.Customers;
using GalaSoft.MvvmLight.CommandWpf;
using MahApps.Metro.Controls.Dialogs;
using ToastNotifications.Messages;
using Dortetia.Pos.App.Sdk.Response.Pay;
using Dortetia.Pos.App.Sdk.Vo;

/// <summary>
/// 销售2.0收银视图模型
/// </summary>
internal sealed class TicketPaymentViewModel : SettingsViewModelBase {

    /// <summary>
    /// 销售2.0收银视图模型
    /// </summary>
    /// <param name="instance"></param>
    public TicketPaymentViewModel(IDialogCoordinator instance, SaleTicket _tchk)
        : base(instance) {
        Ticket = _tchk;

        productRepository = ProductRepository3.GetInstance();
        SettingStore = AppState.GetInstance();
        promotionService = PromotionService2.GetInstance();
        ticketService = TicketService.Instance();
        ticketGateway = TicketGateway.Instance();
        stockFlowRepository = StockFlowRepository3.GetInstance();
        printService = PrintService.GetInstance();
        Navigator = ItemRepository.GetInstance();
        recordService = RecordService.GetInstance();
        payService = PayService.GetInstance();

        //确认收银命令
        CloseConfirmCommand = new RelayCommand(Cancel, false);
        SaveCommand = new RelayCommand(Submit, CanConfirm, false);
        // An odd SaleMode is the same parity test Confirm uses to decide whether printing needs
        // the extra permission.
        if (Ticket.SaleMode % 2 == 1) {
            ConfirmContent += "ConfirmPaymentContent";
        }

        // Assigning through the property writes the flag back to storage whenever the stored value
        // differs from the default of true.
        IsPrint = stockFlowRepository.IsVerified("ISPRINT");
    }

    /// <summary>
    /// 获取模态模型
    /// </summary>
    public static readonly string LogSourceName = MethodBase.GetCurrentMethod().DeclaringType.FullName;

    /// <summary>
    /// 产品服务类
    /// </summary>
    ProductRepository3 productRepository;

    /// <summary>
    /// 活动服务服务类
    /// </summary>
    PromotionService2 promotionService;

    /// <summary>
    /// 销售单服务类
    /// </summary>
    TicketService ticketService;

    TicketGateway ticketGateway;
    StockFlowRepository3 stockFlowRepository;

    /// <summary>
    /// 打印服务类
    /// </summary>
    PrintService printService;

    RecordService recordService;
    PayService payService;

    bool successed;

    public bool PrintOnSave;

    private SaleTicket printTicket;

    /// <summary>
    /// 是否成功支付
    /// </summary>
    public bool PaySuccessed {
        get {
            return successed;
        }
        set {
            if (successed != value) {
                successed = value;
                this.RaisePropertyChanged(() => PaySuccessed);
            }
        }
    }

    private SaleTicket ticket;

    public SaleTicket Ticket {
        get {
            return ticket;
        }
        set {
            if (ticket != value) {
                ticket = value;
                this.RaisePropertyChanged(() => Ticket);
            }
        }
    }

    private bool isPrint = true;

    /// <summary>
    /// 是否打印小票
    /// </summary>
    public bool IsPrint {
        get {
            return isPrint;
        }
        set {
            if (isPrint != value) {
                isPrint = value;
                // Stored as "1" or "0" under the same key the constructor reads with IsVerified.
                stockFlowRepository.Save(new NameValuePair("ISPRINT", value ? "1" : "0"));
                this.RaisePropertyChanged(() => IsPrint);
            }
        }
    }

    private bool holdWindow = false;

    public bool HoldWindow {
        get {
            return holdWindow;
        }
        set {
            if (holdWindow != value) {
                holdWindow = value;
                this.RaisePropertyChanged(() => HoldWindow);
            }
        }
    }

    private string confirmContent = "计算完毕，请收取票据，再点击[ 确认 / F12]按钮！";

    public string ConfirmContent {
        get {
            return confirmContent;
        }
        set {
            if (confirmContent != value) {
                confirmContent = value;
                this.RaisePropertyChanged(() => ConfirmContent);
            }
        }
    }

    private bool isWaiting = false;

    public bool IsWaiting {
        get {
            return isWaiting;
        }
        set {
            if (isWaiting != value) {
                isWaiting = value;
                this.RaisePropertyChanged(() => IsWaiting);
            }
        }
    }

    RelayCommand closeConfirmCommand;

    public RelayCommand CloseConfirmCommand {
        get {
            return closeConfirmCommand;
        }
        private set {
            closeConfirmCommand = value;
        }
    }

    RelayCommand saveCommand;

    public RelayCommand SaveCommand {
        get {
            return saveCommand;
        }
        private set {
            saveCommand = value;
        }
    }

    /// <summary>
    /// 取消确认单据
    /// </summary>
    void ConfirmCancel() {
        IsOpen = false;
    }

    /// <summary>
    /// 销售单转换实体类
    /// </summary>
    /// <returns></returns>
    private SaleTicket EntityConvert() {
        // The ticket is changed in place and the same reference is returned, so Ticket itself
        // carries the stamps.
        SaleTicket _ticket = Ticket;
        string datetime = AppSession.GetInstance().CurrentDateTime;

        _ticket.Enable = EntityBase.ENABLE_ENABLED;
        _ticket.CreatedDate = datetime;
        _ticket.UpdatedDate = datetime;
        _ticket.Datetime = datetime;

        _ticket.Sn = GenerateSn();
        _ticket.Cashier = AppSession.GetInstance().Cashier;

        // ItemIndex is 1-based and restarts for the payments; for example, three items get 1, 2
        // and 3, then two payments get 1 and 2.
        int i = 1;
        _ticket.TicketItems.ToList().ForEach(o => {
            o.Enable = EntityBase.ENABLE_ENABLED;
            o.CreatedDate = datetime;
            o.UpdatedDate = datetime;
            o.ItemIndex = i++;
        });

        i = 1;
        _ticket.TicketPayments.ToList().ForEach(o => {
            o.Enable = EntityBase.ENABLE_ENABLED;
            o.CreatedDate = datetime;
            o.UpdatedDate = datetime;
            o.ItemIndex = i++;
        });

        return _ticket;
    }

    /// <summary>
    /// 确认收银确认命令
    /// </summary>
    async void Confirm() {
        // Guards against re-entry from the button and the keyboard shortcuts while a confirmation
        // is in progress.
        if (IsNexting) {
            return;
        }
        IsWaiting = true;
        IsNexting = true;
        SaleTicket ticketConvert = EntityConvert();
        // The copy is taken after stamping, so the saved and printed ticket carries the serial
        // number and dates.
        printTicket = JsonExtensions.DeepCopy(Ticket);

        string clientResult = string.Empty;
        // Only payments whose code is not 1 (cash) go through the payment service, and only the
        // first such payment is charged; tickets with no other payment skip the dialog.
        if (ticketConvert.TicketPayments.Count(i => i.PayMethod.Code != 1) > 0) {
            var payment = ticketConvert.TicketPayments.FirstOrDefault(i => i.PayMethod.Code != 1);
            // PayType is 5 for a refund ticket and 4 otherwise; the customer id and the ticket id
            // and uid tie the charge to this sale.
            var sdkPayLog = new SdkPayLog() {
                Enable = BaseSdkVO.ENABLE_ENABLED,
                PayType = (ticketConvert.IsRefund ? 5 : 4),
                PayMethodCode = payment.PayMethod.Code,
                Amount = payment.Amount,
                CustomerId = ticketConvert.Customer.Id,
                BussinessId = ticketConvert.Id,
                BussinessUid = ticketConvert.Uid,
            };
            var progressDialog = await dialogCoordinator.ShowProgressAsync(this, "完成付款", clientResult, false, new MetroDialogSettings() {
                ColorScheme = MetroDialogColorScheme.Inverted,
                AnimateShow = false,
                AnimateHide = false
            });

            progressDialog.SetIndeterminate();
            // The payment call runs on a worker task so the UI thread can keep showing the
            // progress dialog; it sets PaySuccessed and returns the service message.
            var inputTask = new Task(() => {
                clientResult = postMemberPayByPos(sdkPayLog);
            });
            inputTask.Start();
            await inputTask;

            await progressDialog.CloseAsync();

            // When the charge fails, the ticket is not saved at all, and the flags are reset so
            // the user can try again.
            if (PaySuccessed) {//会员卡扣款成功
                clientResult = postLocalTicket();
            } else {
                ErrorExtensions.ShowError(notifier, "优惠卡：" + clientResult);
                IsWaiting = false;
                IsNexting = false;
                return;
            }
        } else {
            // With only cash payments there is nothing to charge, so payment counts as done and
            // the ticket goes straight to checkout.
            PaySuccessed = true;
            clientResult = postLocalTicket();
        }

        if (PaySuccessed && Successed) {//销售单保存成功
            printService.PrintTestPage();

            // For even sale modes, printing depends only on IsPrint or the Print shortcut; odd
            // modes also need permission 104.
            if (ticketConvert.SaleMode % 2 == 0 || (ticketConvert.SaleMode % 2 == 1 && GetAuthState(104).Value)) {
                if (IsPrint || PrintOnSave) {
                    try {
                        // Printing runs on its own task so the confirmation does not wait for the
                        // printer.
                        new Task(() => {
                            printService.PrintDocument(printTicket);
                        }).Start();
                    } catch (Exception ex) {
                        logger.Error(ex.Message, ex);
                    }
                }
            }

            // While the window is held, HoldWindow also makes CanConfirm false, so the same ticket
            // cannot be confirmed twice.
            HoldWindow = GetAuthState(101).Value;
            if (HoldWindow) {
                ConfirmContent = "请撕开钱箱小票，保管好小票。";
            } else {
                ConfirmCancel();
            }
            IsNexting = false;
            SuccessExtensions.ShowSuccess(notifier, "保存销售单成功。");
        } else {
            ErrorExtensions.ShowError(notifier, "保存销售单失败，" + clientResult);
            IsNexting = false;
        }
        IsWaiting = false;
    }

    /// <summary>
    /// 会员卡完成支付
    /// </summary>
    /// <returns></returns>
    private string postMemberPayByPos(SdkPayLog _sdkPayLog) {
        // An exception from the service becomes a failed response that carries the exception's
        // text, so the caller gets that text as the message to show.
        PayResponse sdkPayResponse = null;
        try {
            sdkPayResponse = payService.Pay(_sdkPayLog);
        } catch (Exception ex) {
            logger.Error(ex);
            sdkPayResponse = new PayResponse() { Successed = false, Msg = ex.Message };
        } finally {
            PaySuccessed = sdkPayResponse.Successed;
        }
        return sdkPayResponse.Msg;
    }

    private string postLocalTicket() {
        string result = string.Empty;
        try {
            // Checks out the deep copy, not Ticket; the result is reported through the base
            // Successed flag and the exception message.
            ticketService.Checkout(printTicket);
            Successed = true;
        } catch (Exception ex) {
            logger.Error(ex);
            Successed = false;
            result = ex.Message;
        }
        return result;
    }

    /// <summary>
    /// 生成序列号
    /// </summary>
    /// <returns></returns>
    private string GenerateSn() {
        // For example, if the stored serial is 21 characters long, shares its first 8 characters
        // with the new prefix and ends in 0041, the new serial ends in 0042; otherwise numbering
        // starts at 0001.
        int userId = 1;
        string sn = DateHelper.FormatTimeOfDay() + "{0:D4}";
        NameValuePair data = stockFlowRepository.FindByNo("SERIALNO");
        string currSerialno = data.Value;
        if (!string.IsNullOrEmpty(currSerialno) && currSerialno.Length == 21 && sn.Substring(0, 8) == currSerialno.Substring(0, 8)) {
            // The last four characters of the stored serial are its running counter, and the D4
            // format pads the incremented value back to four digits.
            userId = int.Parse(currSerialno.Substring(currSerialno.Length - 4, 4));
            userId++;
        }
        return string.Format(sn, userId);
    }

    /// <summary>
    /// 销售单条码扫描
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void OnPreviewKeyDown(object sender, KeyEventArgs e) {
        // While a confirmation runs, every key is swallowed, so no shortcut can start another one.
        if (IsWaiting) {
            e.Handled = true;
            return;
        }
        string result = KeyGestureFormatter.FormatGesture(e);//扫描全局快捷键
        if (!string.IsNullOrWhiteSpace(result)) {
            // A key is marked handled only when it matches a print shortcut; any other key passes
            // on to the window.
            if (scanGlobalShortCuts(result)) {
                e.Handled = true;
            } else {
                e.Handled = false;
                return;
            }
        } else {
            e.Handled = false;
            return;
        }
    }

    /// <summary>
    /// 扫描全局快捷键
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    bool scanGlobalShortCuts(string key) {
        // Only options named Print or NoPrint count, and if several match the key, the first one
        // decides.
        List<OptionItem> shortCuts = recordService.FindAllByName(key).FindAll(i => "Print" == i.Name || "NoPrint" == i.Name);
        if (shortCuts.Count <= 0) {
            return false;
        }
        var model = shortCuts[0];
        if ("Print" == model.Name) {
            // PrintOnSave is set before saving, so Confirm prints even when the IsPrint box is
            // off.
            PrintOnSave = true;
            SaveCommand.Execute(null);
        } else if ("NoPrint" == model.Name) {
            PrintOnSave = false;
            SaveCommand.Execute(null);
        }
        return true;
    }

    private void Cancel() {
        ConfirmCancel();
    }

    private void Submit() {
        Confirm();
    }

    bool CanConfirm() {
        var ticketPayments = Ticket.TicketPayments;
        decimal payAmount = ticketPayments.Sum(i => i.Amount);
        // Every payment must be positive, and the sum of the payments minus the change must equal
        // the total exactly; for example, a total of 100 with payments of 50 and 70 and change of
        // 20 passes, since 120 - 20 = 100.
        return Ticket.IsValidated && ticketPayments.Count(i => i.Amount <= 0) == 0
            && payAmount >= Ticket.TotalAmount
            && payAmount - Ticket.ChangeMoney == Ticket.TotalAmount && !HoldWindow;
    }
}
