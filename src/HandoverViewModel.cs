/*
 * Builds a cashier's shift handover and submits it. A stored settlement is zeroed and then rebuilt
 * from the cashier's non-reversed tickets and their payments, from the recharge orders in the
 * shift window, and from cash records that are not yet locked. Submitting shows a progress dialog
 * and sends the handover on a background task. It then prints if asked, reports the outcome,
 * stores the settlement, locks the cash records and closes. TicketDraft pairs a note with a
 * ticket. StockFlowService is a lazily created singleton that sends stock-flow add and confirm
 * requests with the session's credentials.
 */
using App.Customers;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Dortetia.Pos.App.Sdk.Request.StockFlow;
using Dortetia.Pos.App.Sdk.Response.Handover;
using Dortetia.Pos.App.Sdk.Response.StockFlow;
using Dortetia.Pos.App.Sdk.Vo;

/// <summary>
/// Dialog view model. The constructor fills Handover at once, so the bound view has data before any
/// command runs.
/// </summary>
internal sealed class HandoverViewModel : SettingsViewModelBase
{
    private SettlementStore settlementStore;
    private TicketService ticketService;
    private OrderRepository orderRepository;
    private PromotionService2 promotionService;
    private PaymentService paymentService;
    private HandoverService handoverService;
    private SaleRecordStore saleRecordStore;
    private HandoverViewModel2 _handover;
    /// <summary>
    /// Starts true, so printing after submit is on unless the user turns it off.
    /// </summary>
    private bool _isPrint = true;
    /// <summary>
    /// Replaced by LoadData with the result of promotionService.GetAll().
    /// </summary>
    public List<PaymentType> ticketSummaries = new List<PaymentType>();
    public HandoverViewModel(IDialogCoordinator e)
        : base(e)
    {
        settlementStore = SettlementStore.GetInstance();
        handoverService = HandoverService.GetInstance();
        orderRepository = OrderRepository.Instance();
        ticketService = TicketService.Instance();
        promotionService = PromotionService2.GetInstance();
        paymentService = PaymentService.GetInstance();
        saleRecordStore = SaleRecordStore.Instance();
        CloseCommand = new RelayCommand(new Action(ExecuteClose));
        SubmitCommand = new RelayCommand(new Action(ExecuteSubmit));
        // The can-execute check reads HandoverConfigHandler.AllowDailySummaryLogUpload each time
        // the command is requeried, so the button follows the current setting.
        DailySummaryLogCommand = new RelayCommand(new Action(ExecuteDailySummaryLog), () => HandoverConfigHandler.AllowDailySummaryLogUpload);
        // Runs last because BuildHandover relies on every service field assigned above.
        LoadData();
    }

    /// <summary>
    /// Raises a change notification only when the value actually changes, which keeps the binding
    /// from looping.
    /// </summary>
    public bool IsPrint
    {
        get
        {
            return _isPrint;
        }
        set
        {
            if (_isPrint != value)
            {
                _isPrint = value;
                RaisePropertyChanged(() => IsPrint);
            }
        }
    }

    public HandoverViewModel2 Handover
    {
        get
        {
            return _handover;
        }
        set
        {
            if (_handover != value)
            {
                _handover = value;
                RaisePropertyChanged(() => Handover);
            }
        }
    }

    public RelayCommand CloseCommand { get; private set; }
    public RelayCommand SubmitCommand { get; private set; }
    public RelayCommand DailySummaryLogCommand { get; private set; }

    /// <summary>
    /// Sets Handover through its property so the view is notified of the rebuilt settlement.
    /// </summary>
    private void LoadData()
    {
        ticketSummaries = promotionService.GetAll();
        Handover = BuildHandover();
    }
    /// <summary>
    /// Returns the stored settlement object itself, changed in place, not a copy built from
    /// scratch.
    /// </summary>
    private HandoverViewModel2 BuildHandover()
    {
        HandoverViewModel2 handover;
        HandoverSummary cashierTicketPayment;
        // One timestamp string serves as UpdatedDate and as EndDatetime, and that EndDatetime then
        // bounds the recharge search below.
        string curentDate = DateHelper.FormatToday();
        Operator session;
        session = AppSession.GetInstance().Cashier;
        // The stored settlement for this cashier is loaded and its accumulated totals are zeroed
        // before the tickets and recharges below are added onto it.
        handover = settlementStore.GetSettlementById(session.Id);
        handover.StoreOddNum = 0;
        handover.BackOddNum = 0;
        handover.BackAmount = 0;
        handover.SaleAmount = 0;
        handover.ServiceAmount = 0;
        handover.TaxAmount = 0;
        handover.ChargeAmount = 0;
        handover.GiftAmount = 0;
        handover.CashierTicketPayments.Clear();
        handover.RechargePayments.Clear();
        handover.UpdatedDate = curentDate;
        handover.Cashier = session;
        handover.EndDatetime = curentDate;
        handover.Action = 1;
        handover.IsSent = false;
        // Reversed tickets are skipped completely and add nothing to the counts or amounts.
        foreach (SaleTicket current in ticketService.GetByTicketId(session.Id, false))
        {
            if (!current.IsReversed)
            {
                List<TicketPayment> cashierTicketPayments = paymentService.Search(current.Uid);
                handover.StoreOddNum++;
                // A refund counts toward StoreOddNum and BackOddNum and is subtracted from the
                // sale, service and tax totals. Example: a 100 sale and a 30 refund give
                // SaleAmount 70, BackAmount 30, StoreOddNum 2 and BackOddNum 1.
                if (current.IsRefund)
                {
                    handover.BackOddNum++;
                    handover.BackAmount += current.TotalAmount;
                    handover.SaleAmount -= current.TotalAmount;
                    handover.ServiceAmount -= current.ServiceFee;
                    handover.TaxAmount -= current.TaxFee;
                }
                else
                {
                    handover.SaleAmount += current.TotalAmount;
                    handover.ServiceAmount = handover.ServiceAmount + current.ServiceFee;
                    handover.TaxAmount += current.TaxFee;
                }
                using (List<TicketPayment>.Enumerator enumerator2 = cashierTicketPayments.GetEnumerator())
                {
                    while (enumerator2.MoveNext())
                    {
                        TicketPayment cashierTicketPayment2 = enumerator2.Current;
                        // Payment lines are merged by method code, so each code appears at most
                        // once in CashierTicketPayments. Lines already built from earlier
                        // tickets are added to, not replaced.
                        cashierTicketPayment = handover.CashierTicketPayments.FirstOrDefault((HandoverSummary x) => x.Code == cashierTicketPayment2.PayMethod.Code);
                        if (cashierTicketPayment == null)
                        {
                            // A refund's payment goes in negated. Example: a 50 sale paid with
                            // code 3, then a 20 refund paid with code 3, leaves one code-3 line
                            // with Count 2 and Amount 30.
                            cashierTicketPayment = new HandoverSummary
                            {
                                Uid = GuidHelper.GenerateGuid(),
                                HandoverUid = handover.Uid,
                                Enable = EntityBase.ENABLE_ENABLED,
                                BussinessType = 1,
                                Code = cashierTicketPayment2.PayMethod.Code,
                                Name = cashierTicketPayment2.PayMethod.Name,
                                Count = 1,
                                Amount = ((!current.IsRefund) ? cashierTicketPayment2.Amount : (-cashierTicketPayment2.Amount))
                            };
                            handover.CashierTicketPayments.Add(cashierTicketPayment);
                        }
                        else
                        {
                            cashierTicketPayment.Count++;
                            cashierTicketPayment.Amount += ((!current.IsRefund) ? cashierTicketPayment2.Amount : (-cashierTicketPayment2.Amount));
                        }
                    }
                }
            }
        }
        // StartDatetime is not reset above, so the window runs from the stored settlement's start
        // to the timestamp set in this build.
        List<RechargeViewModel> list = orderRepository.Search(session.Id, handover.StartDatetime, handover.EndDatetime);
        using (List<RechargeViewModel>.Enumerator enumerator3 = list.GetEnumerator())
        {
            while (enumerator3.MoveNext())
            {
                RechargeViewModel current3 = enumerator3.Current;
                // Recharge lines are merged by payment code in the same way as ticket payments,
                // but in their own list and with business type 2.
                HandoverSummary handoverRechargePayment = handover.RechargePayments.FirstOrDefault((HandoverSummary x) => x.Code == current3.PayMethod.Code);
                if (handoverRechargePayment == null)
                {
                    handoverRechargePayment = new HandoverSummary
                    {
                        Uid = GuidHelper.GenerateGuid(),
                        HandoverUid = handover.Uid,
                        Enable = EntityBase.ENABLE_ENABLED,
                        BussinessType = 2,
                        Code = current3.PayMethod.Code,
                        Name = current3.PayMethod.Name,
                        Count = 1,
                        Amount = current3.RechargeMoney ?? default(decimal)
                    };
                    handover.RechargePayments.Add(handoverRechargePayment);
                }
                else
                {
                    handoverRechargePayment.Count++;
                    handoverRechargePayment.Amount += current3.RechargeMoney ?? default(decimal);
                }
                // ChargeAmount adds up recharge money across all codes. Gift money goes only into
                // GiftAmount and never into a payment line.
                handover.ChargeAmount += current3.RechargeMoney ?? default(decimal);
                handover.GiftAmount += current3.GiftMoney ?? default(decimal);
            }
        }
        // Cash in and out of the shift: the cashier's cash records that no handover has locked yet.
        handover.IncomeExpenseAmount += saleRecordStore.GetList(session.Id, false).Sum((CashRecord x) => x.Amount ?? default(decimal));
        // NetOddNum is not recomputed here; its value comes from the stored settlement.
        handover.OddNum = handover.StoreOddNum + handover.NetOddNum;
        handover.RealCash = handover.RevolvingAmount;
        handover.RealCash += handover.CashierTicketPayments.Where((HandoverSummary x) => x.Code == 1).Sum((HandoverSummary y) => y.Amount);
        handover.RealCash += handover.RechargePayments.Where((HandoverSummary x) => x.Code == 1).Sum((HandoverSummary y) => y.Amount);
        return handover;
    }

    /// <summary>
    /// async void, so nothing awaits it. When the start sorts after the end, only a message box is
    /// shown and the dialog stays open.
    /// </summary>
    private async void submit()
    {
        ProgressDialogController pdc = null;
        if (Handover.StartDatetime.CompareTo(Handover.EndDatetime) > 0)
        {
            MessageBox.Show("开始时间大于结束时间.", "提示", MessageBoxButton.OK, MessageBoxImage.Hand);
        }
        else
        {
            string empty = string.Empty;
            // Passing false makes the progress dialog non-cancelable. empty later holds the
            // message that SubmitHandover returns.
            pdc = await dialogCoordinator.ShowProgressAsync(this, "正在提交到Dortetia，请稍候...", empty, false, new MetroDialogSettings
            {
                ColorScheme = MetroDialogColorScheme.Inverted,
                AnimateHide = false,
                AnimateShow = false
            });
            pdc.SetIndeterminate();
            // The network call and the store writes run off the UI thread. The returned message is
            // captured for the failure text.
            await Task.Factory.StartNew(delegate
            {
                empty = SubmitHandover();
            });
            await pdc.CloseAsync();
            // Printing happens whether the upload succeeded or failed.
            if (IsPrint)
            {
                PrintService.GetInstance().PrintDocument(Handover);
            }
            if (SubmitSuccessed)
            {
                MessageBox.Show("提交到Dortetia成功.", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                MessageBox.Show("提交到Dortetia失败；失败原因：" + empty, "提示", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            // Both outcomes mark the dialog as done and close it. A failed upload is not left open
            // for a retry.
            Successed = true;
            CloseDialog();
        }
    }
    /// <summary>
    /// Every outcome ends with a non-null response. Any exception, including a null response from
    /// AddHandover, is logged and turned into a failed response that carries the exception message.
    /// </summary>
    private string SubmitHandover()
    {
        HandoverAddResponse handoverDataReportUploadResponse = null;
        try
        {
            handoverDataReportUploadResponse = handoverService.AddHandover(Handover);
            if (handoverDataReportUploadResponse.Successed)
            {
                Handover.IsSent = true;
            }
        }
        catch (Exception ex)
        {
            logger.Error(ex);
            handoverDataReportUploadResponse = new HandoverAddResponse
            {
                Successed = false,
                Msg = ex.Message
            };
        }
        finally
        {
            // In finally, so SubmitSuccessed is set on every path before the caller reads it.
            SubmitSuccessed = handoverDataReportUploadResponse.Successed;
        }
        // Runs after the try, so the settlement is stored even when the upload failed. IsSent
        // stays false in that case.
        settlementStore.ReplaceSettlement(Handover);
        // The shift's cash records are locked with it: they leave the next shift's totals and
        // become the records the sync uploads.
        foreach (CashRecord record in saleRecordStore.GetList(Handover.Cashier.Id, false))
        {
            record.IsLock = true;
            saleRecordStore.Save(record);
        }
        return handoverDataReportUploadResponse.Msg;
    }
    /// <summary>
    /// The new view model travels as the message content and the enum name as the notification
    /// text, so a recipient can tell this request apart by that text.
    /// </summary>
    private void OpenDailySummaryLog()
    {
        CashierDailySummaryViewModel viewModel = new CashierDailySummaryViewModel(DialogCoordinator.Instance);
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(viewModel, HandoverMessageKey.HandoverViewModel_DailySummaryLog.ToString()));
    }
    private void CloseDialog()
    {
        // Both the close command and a finished submit go through this.
        IsOpen = false;
    }
    private void ExecuteClose()
    {
        CloseDialog();
    }
    private void ExecuteSubmit()
    {
        submit();
    }
    private void ExecuteDailySummaryLog()
    {
        OpenDailySummaryLog();
    }

    /// <summary>
    /// The member's name, through ToString, is the notification text sent by OpenDailySummaryLog.
    /// </summary>
    public enum HandoverMessageKey
    {
        HandoverViewModel_DailySummaryLog = 0,
    }
}
/// <summary>
/// Plain holder for a ticket and a note. Neither value is checked or defaulted.
/// </summary>
internal sealed class TicketDraft
{
    private string note;
    private SaleTicket ticket;
    public TicketDraft()
    {
    }
    public string GetNote()
    {
        return this.note;
    }
    public void SetNote(string value)
    {
        this.note = value;
    }
    public SaleTicket Ticket
    {
        get
        {
            return this.ticket;
        }
        set
        {
            this.ticket = value;
        }
    }
}
internal sealed class StockFlowService : ServiceBase2
{
    private static StockFlowService instance = null;
    private AppSession session;
    private StockFlowService()
    {
        this.session = AppSession.GetInstance();
    }
    /// <summary>
    /// Synchronized on a static method locks the type, so concurrent first calls still create a
    /// single instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static StockFlowService GetInstance()
    {
        if (StockFlowService.instance == null)
        {
            StockFlowService.instance = new StockFlowService();
        }
        return StockFlowService.instance;
    }
    /// <summary>
    /// Synchronized on an instance method locks the singleton. Because of that, add and confirm
    /// calls never overlap.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public StockFlowAddResponse AddStockFlow(StockFlowRecord stockFlow)
    {
        StockFlowAddResponse result = new StockFlowAddResponse();
        try
        {
            // The credentials are read on each call, so later changes to the session are used.
            string username = this.session.Username;
            string password = this.session.Password;
            // The local record is mapped to the SDK shape before the request is built.
            SdkStockFlow sdkStockFlow = StockFlowMapper.ToSdkStockFlow(stockFlow);
            StockFlowAddRequest request = new StockFlowAddRequest(username, password, sdkStockFlow);
            result = ApiClient.SendRequest<StockFlowAddResponse>("StockFlow.Add", request);
        }
        catch (ApiException ex)
        {
            // An ApiException is logged and rethrown as a DataAccessException that keeps the
            // original as its inner exception. Other exception types pass through unchanged.
            ApiLogger.Error(ex);
            throw new DataAccessException(ex.Message, ex);
        }
        return result;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public StockFlowConfirmResponse ConfirmStockFlow(long id, int state, string remark)
    {
        StockFlowConfirmResponse result = new StockFlowConfirmResponse();
        try
        {
            string username = this.session.Username;
            string password = this.session.Password;
            // id, state and remark are sent as given, with no checks here.
            StockFlowConfirmRequest request = new StockFlowConfirmRequest(username, password, id, state, remark);
            result = ApiClient.SendRequest<StockFlowConfirmResponse>("StockFlow.Confirm", request);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error(ex);
            throw new DataAccessException(ex.Message, ex);
        }
        return result;
    }
}
