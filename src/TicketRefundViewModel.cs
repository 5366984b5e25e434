using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

using App.Customers;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;

using MahApps.Metro.Controls.Dialogs;

using Dortetia.Pos.App.Sdk.Response.Pay;
using Dortetia.Pos.App.Sdk.Vo;

/// <summary>
/// 小票查询界面业务逻辑
/// </summary>
internal sealed class TicketRefundViewModel : SettingsViewModelBase
{
  /// <summary>
  /// 退货小票撤单时的支付日志类型
  /// </summary>
  private const Int32 PAY_TYPE_FOR_REFUND_TICKET = 5;

  /// <summary>
  /// 销售小票撤单时的支付日志类型
  /// </summary>
  private const Int32 PAY_TYPE_FOR_SALE_TICKET = 4;

  private TicketService ticketService;
  private ProductService productService;
  private PaymentService paymentService;
  private TicketGateway ticketGateway;
  private PayService payService;
  private Boolean paySuccessed;
  private String keyword;
  private SaleTicket selectedItem;
  private SaleTicket ticket;
  private TicketItem selectedTicketItem;
  private String reverseRemark;
  private Boolean canReverseForLocked;

  private RelayCommand searchCommand;
  private RelayCommand refundCommand;
  private RelayCommand reverseCommand;
  private RelayCommand printCommand;
  private RelayCommand closeCommand;
  private RelayCommand helpCommand;

  /// <summary>
  /// 销售机需要的时间格式化器
  /// </summary>
  public System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("zh-CN");

  /// <summary>
  /// 起始日期
  /// </summary>
  private DateTime beginDatetime = Convert.ToDateTime(DateHelper.FormatNow("yyyy-MM-dd ") + "00:00:00");

  /// <summary>
  /// 结束日期
  /// </summary>
  private DateTime endDatetime = Convert.ToDateTime(DateHelper.FormatNow("yyyy-MM-dd ") + "23:59:59");

  /// <summary>
  /// 小票列表
  /// </summary>
  public System.Collections.ObjectModel.ObservableCollection<SaleTicket> TicketList =
    new System.Collections.ObjectModel.ObservableCollection<SaleTicket>();

  private String ticketPayments = String.Empty;

  public TicketRefundViewModel(IDialogCoordinator obj)
    : base(obj)
  {
    this.ticketService = TicketService.Instance();
    this.productService = ProductService.GetInstance();
    this.paymentService = PaymentService.GetInstance();
    this.ticketGateway = TicketGateway.Instance();
    this.payService = PayService.GetInstance();

    // Commands are built before the first search so the bound buttons exist when the constructor
    // selects the first ticket.
    this.SearchCommand = new RelayCommand(this.ExecuteSearch, false);

    this.RefundCommand = new RelayCommand(this.ExecuteRefund, () => this.CanRefund(), false);

    this.ReverseCommand = new RelayCommand(this.ExecuteReverse, () => this.CanReverse(), false);

    this.PrintCommand = new RelayCommand(this.ExecutePrint, () => this.CanPrint(), false);

    this.CloseCommand = new RelayCommand(this.ExecuteClose, false);

    this.HelpCommand = new RelayCommand(this.ExecuteHelp, false);

    // Authorisation code 103 decides once, at construction, whether locked tickets may be voided;
    // later changes to that right are not picked up.
    this.CanReverseForLocked =
    this.GetAuthState(103).Value;

    // 绑定列表操作事件
    this.Tickets.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnTicketsChanged);

    // Loads today's tickets (00:00:00 to 23:59:59) and selects the first one, if any, so the
    // detail pane is filled on open.
    this.Search();
  }

  #region 页面业务逻辑所需变量
  /// <summary>
  /// 打开帮助对话框消息名称
  /// </summary>
  public static readonly String OpenDialogToken =
      MethodBase.GetCurrentMethod().DeclaringType.FullName + "FindTargetCustomerName";

  /// <summary>
  /// 选择购物车状态下操作权限消息名称
  /// </summary>
  public static readonly String AuthDialogToken =
      MethodBase.GetCurrentMethod().DeclaringType.FullName + "SelectAuthName";

  /// <summary>
  /// 支付是否成功
  /// </summary>
  public Boolean PaySuccessed
  {
    get
    {
      return this.paySuccessed;
    }

    set
    {
      if (this.paySuccessed != value)
      {
        this.paySuccessed = value;

        RaisePropertyChanged(() => this.PaySuccessed);
      }
    }
  }

  /// <summary>
  /// 起始日期
  /// </summary>
  public DateTime BeginDatetime
  {
    get
    {
      return this.beginDatetime;
    }

    set
    {
      if (this.beginDatetime != value)
      {
        this.beginDatetime = value;

        RaisePropertyChanged(() => this.BeginDatetime);
      }
    }
  }

  /// <summary>
  /// 结束日期
  /// </summary>
  public DateTime EndDatetime
  {
    get
    {
      return this.endDatetime;
    }

    set
    {
      if (this.endDatetime != value)
      {
        this.endDatetime = value;

        RaisePropertyChanged(() => this.EndDatetime);
      }
    }
  }

  /// <summary>
  /// 关键字
  /// </summary>
  public String Keyword
  {
    get
    {
      return this.keyword;
    }

    set
    {
      if (this.keyword != value)
      {
        this.keyword = value;

        RaisePropertyChanged(() => this.Keyword);
      }
    }
  }

  /// <summary>
  /// 小票列表
  /// </summary>
  public System.Collections.ObjectModel.ObservableCollection<SaleTicket> Tickets
  {
    get
    {
      return this.TicketList;
    }

    set
    {
      if (this.TicketList != value)
      {
        this.TicketList = value;

        RaisePropertyChanged(() => this.Tickets);
      }
    }
  }

  /// <summary>
  /// 选中的记录
  /// </summary>
  public SaleTicket SelectedItem
  {
    get
    {
      return this.selectedItem;
    }

    // Choosing a row reloads the full ticket by Uid; clearing the selection clears Ticket, which
    // disables the reverse, refund and print commands.
    set
    {
      if (this.selectedItem != value)
      {
        this.selectedItem = value;

        if (this.SelectedItem == null)
        {
          this.Ticket = null;
        }
        else
        {
          this.ShowTicket(this.SelectedItem.Uid);
        }

        RaisePropertyChanged(() => this.SelectedItem);
      }
    }
  }

  /// <summary>
  /// 小票
  /// </summary>
  public SaleTicket Ticket
  {
    get
    {
      return this.ticket;
    }

    set
    {
      if (this.ticket != value)
      {
        this.ticket = value;

        RaisePropertyChanged(() => this.Ticket);
      }
    }
  }

  /// <summary>
  /// 选中的记录内部条目
  /// </summary>
  public TicketItem SelectedTicketItem
  {
    get
    {
      return this.selectedTicketItem;
    }

    set
    {
      if (this.selectedTicketItem != value)
      {
        this.selectedTicketItem = value;

        RaisePropertyChanged(() => this.SelectedTicketItem);
      }
    }
  }

  /// <summary>
  /// 小票支付方式
  /// </summary>
  public String TicketPayments
  {
    get
    {
      return this.ticketPayments;
    }

    set
    {
      if (this.ticketPayments != value)
      {
        this.ticketPayments = value;

        RaisePropertyChanged(() => this.TicketPayments);
      }
    }
  }

  /// <summary>
  /// 撤单备注
  /// </summary>
  public String ReverseRemark
  {
    get
    {
      return this.reverseRemark;
    }

    set
    {
      if (this.reverseRemark != value)
      {
        this.reverseRemark = value;

        RaisePropertyChanged(() => this.ReverseRemark);
      }
    }
  }

  /// <summary>
  /// 是否允许对锁定小票撤单
  /// </summary>
  public Boolean CanReverseForLocked
  {
    get
    {
      return this.canReverseForLocked;
    }

    set
    {
      if (this.canReverseForLocked != value)
      {
        this.canReverseForLocked = value;

        RaisePropertyChanged(() => this.CanReverseForLocked);
      }
    }
  }

  /// <summary>
  /// 执行搜索
  /// </summary>
  public RelayCommand SearchCommand
  {
    get
    {
      return this.searchCommand;
    }

    private set
    { this.searchCommand = value; }
  }

  /// <summary>
  /// 执行退款
  /// </summary>
  public RelayCommand RefundCommand
  {
    get
    {
      return this.refundCommand;
    }

    private set
    { this.refundCommand = value; }
  }

  /// <summary>
  /// 执行撤单
  /// </summary>
  public RelayCommand ReverseCommand
  {
    get
    {
      return this.reverseCommand;
    }

    private set
    { this.reverseCommand = value; }
  }

  /// <summary>
  /// 执行补打
  /// </summary>
  public RelayCommand PrintCommand
  {
    get
    {
      return this.printCommand;
    }

    private set
    { this.printCommand = value; }
  }

  /// <summary>
  /// 退出页面
  /// </summary>
  public RelayCommand CloseCommand
  {
    get
    {
      return this.closeCommand;
    }

    private set
    { this.closeCommand = value; }
  }

  /// <summary>
  /// 执行帮助
  /// </summary>
  public RelayCommand HelpCommand
  {
    get
    {
      return this.helpCommand;
    }

    private set
    { this.helpCommand = value; }
  }
  #endregion


  #region 页面业务逻辑
  /// <summary>
  /// 小票列表操作
  /// 1、队列项修改后刷新MVVM界面
  /// </summary>
  private void OnTicketsChanged(Object sender, NotifyCollectionChangedEventArgs e)
  {
    if (e.OldItems != null)
    {
      foreach (INotifyPropertyChanged item in e.OldItems)
      {
        item.PropertyChanged -= this.OnTicketPropertyChanged;
      }
    }
    if (e.NewItems != null)
    {
      foreach (INotifyPropertyChanged item in e.NewItems)
      {
        item.PropertyChanged += this.OnTicketPropertyChanged;
      }
    }
  }

  /// <summary>
  /// 小票列表项调用刷新
  /// </summary>
  private void OnTicketPropertyChanged(Object sender, PropertyChangedEventArgs e)
  {
  }

  /// <summary>
  /// 执行搜索
  /// </summary>
  private void Search()
  {
    String beginTime = DateHelper.FormatDate(BeginDatetime);

    String endTime = DateHelper.FormatDate(EndDatetime);

    this.Tickets.Clear();

    // The formatted dates are compared as strings, so an end before the begin yields an empty list
    // rather than an error; this relies on FormatDate giving a sortable pattern.
    if (!String.IsNullOrWhiteSpace(beginTime)
      && !String.IsNullOrWhiteSpace(endTime)
      && endTime.CompareTo(beginTime) >= 0)
    {
      List<SaleTicket> tickets =
        this.ticketService.GetByFilter(beginTime, endTime, this.Keyword);

      this.Tickets.Clear();

      foreach (SaleTicket ticket in tickets)
      {
        this.Tickets.Add(ticket);
      }
    }

    // Always leaves the first row selected after a search, or none when nothing matched.
    if (this.Tickets.Count > 0)
    {
      this.SelectedItem = this.Tickets[0];
    }
    else
    {
      this.SelectedItem = null;
    }
  }

  /// <summary>
  /// Payments are joined with a trailing ';', e.g. two payments give "A;B;". GetByUid must return a
  /// ticket, since its payments are read without a null check.
  /// </summary>
  private void ShowTicket(String ticketUid)
  {
    // 查找选中的小票
    this.Ticket = this.ticketService.GetByUid(ticketUid);

    // 显示小票支付方式
    this.TicketPayments = String.Empty;

    foreach (TicketPayment ticketPayment in this.Ticket.TicketPayments)
    {
      this.TicketPayments += ticketPayment.ToString() + ";";
    }
  }

  /// <summary>
  /// 执行退款
  /// </summary>
  private void Refund()
  {
    // The refund of a sale ticket is its reversal: an online payment goes back through the
    // payment service and the ticket is saved as reversed.
    this.ReverseTicket();
  }

  /// <summary>
  /// 执行撤单并退款
  /// </summary>
  private async void ReverseTicket()
  {
    String errorMsg = null;
    Operator refundCashier = null;

    // 默认收款人为当前收银员
    refundCashier = this.AppContext.Cashier;

    // The confirmation comes first so a cancel touches neither the authorisation dialog nor the
    // payment service.
    if (MessageBox.Show("此操作将会从客户所在账户退款，请核实客户与账户无误后执行！", "小票退款",
        MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.Cancel) != MessageBoxResult.OK)
    {
      return;
    }

    // 清除错误信息
    errorMsg = String.Empty;

    // The ticket is re-read from the service so the reversal works on stored data rather than the
    // bound copy.
    var ticket = this.ticketService.GetByUid(this.Ticket.Uid);

    // 如果不是授权二次提交需要执行授权
    if (!this.HasCancelTicketAuth)
    {
      LoginDialogViewModel selectAuthMessage = new LoginDialogViewModel(DialogCoordinator.Instance,
        "撤单授权", "请根据撤单原因邀请操作人员进行相关权限申请");
      // The dialog is expected to be shown synchronously by the view listening on AuthDialogToken,
      // so Successed and Cashier are set when Send returns.
      Messenger.Default.Send<NotificationMessage<Object>>(
      new NotificationMessage<Object>(selectAuthMessage, TicketRefundViewModel.AuthDialogToken));

      // A cancelled or failed authorisation stops here; on success the authorising operator, not
      // the current cashier, is recorded as the reversing cashier.
      if (!selectAuthMessage.Successed || selectAuthMessage.Cashier == null)
      {
        return;
      }

      refundCashier = selectAuthMessage.Cashier;
    }

    try
    {
      String express = String.Empty;

      // A refund call is made only when an online payment is above zero; a cash or all-zero ticket
      // is marked reversed without contacting the payment service.
      if (ticket.TicketPayments.Count(t => t.PayMethod.IsOnline && t.Amount > 0) > 0)
      {
        SdkPayLog payLog = null;
        // Only the first online payment is refunded, as a negative amount, e.g. 1500 becomes
        // -1500. CanReverse allows exactly one payment, so this is the ticket's whole payment.
        var xPoint = ticket.TicketPayments.FirstOrDefault(t => t.PayMethod.IsOnline);
        payLog = new SdkPayLog()
        {
          Enable = BaseSdkVO.ENABLE_ENABLED,
          PayType = ticket.IsRefund ? PAY_TYPE_FOR_REFUND_TICKET : PAY_TYPE_FOR_SALE_TICKET,
          PayMethodCode = xPoint.PayMethod.Code,
          Amount = 0 - xPoint.Amount,
          CustomerId = ticket.Customer.Id,
          BussinessId = ticket.Id,
          BussinessUid = ticket.Uid
        };

        ProgressDialogController pdCtrl = await this.dialogCoordinator.ShowProgressAsync(this, "退款进行中...", express, false, new MetroDialogSettings()
        {
          ColorScheme = MetroDialogColorScheme.Inverted,
          AnimateShow = false,
          AnimateHide = false
        });

        pdCtrl.SetIndeterminate();

        // Pay runs off the UI thread so the progress dialog stays responsive; exceptions are
        // logged inside the task, so the await never throws and PaySuccessed alone gives the
        // result.
        var t1 = new Task(() =>
          {
            try
            {
              express = this.Pay(payLog);
          }
          catch (Exception ex)
          {
            this.logger.Error(ex);
          }
        });
        t1.Start();
        await t1;
        await pdCtrl.CloseAsync();
        // The ticket is saved as reversed only after the payment service reports success; on
        // failure its message is shown and nothing is stored.
        if (this.PaySuccessed)
        {
          // 保存
          this.SaveReversal(ticket, refundCashier);
        }
        else
        {
          MessageBox.Show("退款失败！原因：" + express,
          "小票退款", MessageBoxButton.OK, MessageBoxImage.Error);
          return;
        }
      }
      else
      {
        // With nothing to refund the payment counts as successful so the reversal is still saved.
        this.PaySuccessed = true;
        this.SaveReversal(ticket, refundCashier);
      }
    }
    catch (Exception ex)
    {
      errorMsg = ex.Message;
      this.logger.Error(ex);
    }

    if (!String.IsNullOrWhiteSpace(errorMsg))
    {
      MessageBox.Show(errorMsg, "小票退款", MessageBoxButton.OK, MessageBoxImage.Error);
    }
  }

  /// <summary>
  /// Removes the reversed ticket from the list and moves the selection to the row that took its
  /// place, or to the previous row when the last row was removed, e.g. removing index 3 of 4
  /// selects the new index 2.
  /// </summary>
  private void SaveReversal(SaleTicket obj, Operator reverseCashier)
  {
    obj.IsReversed = true;
    obj.ReverseCashier = reverseCashier;
    obj.ReverseTime = AppSession.GetInstance().CurrentDateTime;
    obj.ReverseRemark = this.ReverseRemark;

    this.ticketService.Revert(obj);

    // 清除撤单备注
    this.ReverseRemark = String.Empty;

    Int32 index = this.Tickets.IndexOf(this.SelectedItem);

    this.Tickets.Remove(this.SelectedItem);

    if (this.Tickets.Count > 0)
    {
      // Index is taken before removal; Count >= index + 1 means a later row slid into that slot.
      this.SelectedItem = this.Tickets.Count >= index + 1 ? this.Tickets[index] : this.Tickets[index - 1];
    }
    else
    {
      this.SelectedItem = null;
    }
  }

  /// <summary>
  /// 处理方法
  /// </summary>
  private String Pay(SdkPayLog xpp)
  {
    PayResponse lResult = null;
    try
    {
      lResult = this.payService.Pay(xpp);
    }
    catch (Exception ex)
    {
      this.logger.Error(ex);
      lResult = new PayResponse() { Successed = false, Msg = ex.Message };
    }
    finally
    {
      // Runs even if Pay throws, because the catch always replaces a null response with a failed
      // one.
      this.PaySuccessed = lResult.Successed;
    }

    return lResult.Msg;
  }

  /// <summary>
  ///  打印小票
  /// </summary>
  private void PrintTicket()
  {
    PrintService.GetInstance().PrintDocument(this.Ticket);
  }

  /// <summary>
  /// 退出小票界面
  /// </summary>
  private void Close()
  {
    this.IsOpen = false;
  }

  /// <summary>
  /// 帮助
  /// </summary>
  protected void ShowHelp()
  {
    MessageDialogViewModel value =
      new MessageDialogViewModel(DialogCoordinator.Instance, "小票查询");

    Messenger.Default.Send<NotificationMessage<Object>>(
    new NotificationMessage<Object>(value, TicketRefundViewModel.OpenDialogToken));
  }

  public void HandleKeyDown(object sender, KeyEventArgs e)
  {
    if (e.Key == Key.F1)
    {
      this.HelpCommand.Execute(null);
      e.Handled = true;
    }
    else if (e.Key == Key.Up)
    {
      // Up and Down move the selection without marking the key handled, so the focused control
      // also receives them.
      var index = this.Tickets.IndexOf(this.SelectedItem);

      if (index > 0)
      {
        this.SelectedItem = this.Tickets[index - 1];
      }
    }
    else if (e.Key == Key.Down)
    {
      var index = this.Tickets.IndexOf(this.SelectedItem);

      if (index < this.Tickets.Count - 1)
      {
        this.SelectedItem = this.Tickets[index + 1];
      }
    }
    else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control &&
      e.Key == Key.F)
    {
      // 撤单
      this.ReverseCommand.Execute(null);
      e.Handled = true;
    }
  }
  #endregion

  #region 页面命令控制
  /// <summary>
  /// 执行搜索
  /// </summary>
  private void ExecuteSearch()
  {
    this.Search();
  }

  /// <summary>
  /// 执行退款
  /// </summary>
  private void ExecuteRefund()
  {
    this.Refund();
  }

  /// <summary>
  /// 是否允许执行退款
  /// </summary>
  private Boolean CanRefund()
  {
    // The refund runs the reversal, so only sale tickets that may be reversed qualify (a locked
    // ticket needs right 103).
    return this.CanReverse() && !this.Ticket.IsRefund;
  }

  /// <summary>
  /// 执行撤单
  /// </summary>
  private void ExecuteReverse()
  {
    this.ReverseTicket();
  }

  /// <summary>
  /// 是否允许执行撤单
  /// </summary>
  private Boolean CanReverse()
  {
    // Locked tickets need the right read at construction; exactly one payment is required because
    // the reversal refunds a single payment.
    return this.Ticket != null && !this.Ticket.IsReversed
          && this.Ticket.TicketPayments.Count == 1
          && (!this.Ticket.IsLock || this.CanReverseForLocked && this.Ticket.IsLock);
  }

  /// <summary>
  /// 执行补打
  /// </summary>
  private void ExecutePrint()
  {
    this.PrintTicket();
  }

  /// <summary>
  /// 是否允许执行补打
  /// </summary>
  private Boolean CanPrint()
  {
    return this.Ticket != null;
  }

  /// <summary>
  /// 退出页面
  /// </summary>
  private void ExecuteClose()
  {
    this.Close();
  }

  /// <summary>
  /// 帮助
  /// </summary>
  private void ExecuteHelp()
  {
    this.ShowHelp();
  }
  #endregion
}
