/*
 * Bindable order model for a sale. It holds amounts, staff, a snapshot of the customer, reversal
 * details, upload and print state, and the item and payment lists. Most properties compare the new
 * value with the stored one and raise a change notification only when the two differ. The one-line
 * get/set properties and the SaleType auto-property raise no notification, so views bound to them
 * do not update when they change. Several amount properties carry data-annotation rules that a
 * validator reading the attributes can check.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace App.Customers
{
    /// <summary>
    /// 订单模型
    /// </summary>
    internal sealed class SaleTicket : EntityBase
    {
        int saleMode;
        string sn;
        /// <summary>
        /// The order time and the reversal time are kept as strings, not DateTime. Any parsing or
        /// formatting is left to the code that sets them.
        /// </summary>
        string datetime;
        decimal totalQuantity;
        decimal totalOriginalAmount;
        decimal totalAmount;
        decimal totalProfit;
        decimal totalDiscount;
        /// <summary>
        /// Defaults to 100 on every new ticket, while every other numeric field starts at zero.
        /// </summary>
        decimal wholeDiscount = 100;
        decimal rounding;
        decimal takeMoney;
        decimal changeMoney;
        Operator cashier;
        Guide guider;
        Customer2 customer;
        /// <summary>
        /// Snapshot fields: setting them neither reads from nor writes to the Customer object.
        /// </summary>
        decimal customerBalance;
        decimal customerPoint;
        bool isReversed;
        string reverseTime;
        string reverseRemark;
        Operator reverseCashier;
        long deliveryId;
        string webOrderNo;
        string markNo;
        /// <summary>
        /// The point-related amounts have no change notification and no range rule; they are stored
        /// exactly as assigned.
        /// </summary>
        decimal alreadyCalculatePointToMoney;
        decimal customerRewardPoint;
        decimal appliedMoneyFromCustomerPoint;
        string tables;
        /// <summary>
        /// peopleNum and tables have no notification or validation, so a null or empty table string
        /// and a head count of zero are both accepted.
        /// </summary>
        int peopleNum;
        decimal taxFee;
        decimal serviceFee;
        /// <summary>
        /// Integer flag rather than bool; the setter accepts any int.
        /// </summary>
        int spendOutStore;
        bool isWholeSale;
        bool isRefund;
        bool isLock;
        bool isSent;
        bool reveredIsSent;
        /// <summary>
        /// The property accepts any int without checking it against the three documented states.
        /// </summary>
        int printState;
        string remarks;
        /// <summary>
        /// Both lists start empty, not null, on a new ticket. The setters can still replace them,
        /// including with null.
        /// </summary>
        ObservableCollection<TicketItem> ticketItems = new ObservableCollection<TicketItem>();
        ObservableCollection<TicketPayment> ticketPayments = new ObservableCollection<TicketPayment>();
        /// <summary>
        /// The coupon id, code and coupon object are separate fields; setting one does not update
        /// the others.
        /// </summary>
        long promotionCouponId;
        string couponCode;
        CouponCodeInfo coupon;

        /// <summary>
        /// A ticket built without an id passes ID_NONE to the base; the other constructor takes an
        /// existing id.
        /// </summary>
        public SaleTicket() : base(ID_NONE) { }
        public SaleTicket(long id) : base(id) { }

        /// <summary>
        /// 订单类型
        /// </summary>
        public int SaleMode
        {
            get { return saleMode; }
            set
            {
                // Equality guard: assigning the current value does nothing, so no PropertyChanged
                // event fires and bound views are not refreshed.
                if (saleMode != value)
                {
                    saleMode = value;
                    RaisePropertyChanged(() => SaleMode);
                }
            }
        }

        /// <summary>
        /// 订单编号
        /// </summary>
        public string Sn
        {
            get { return sn; }
            set
            {
                // String != compares by value, so assigning an equal string held in a different
                // instance raises no notification.
                if (sn != value)
                {
                    sn = value;
                    RaisePropertyChanged(() => Sn);
                }
            }
        }

        /// <summary>
        /// 下单时间
        /// </summary>
        public string Datetime
        {
            get { return datetime; }
            set
            {
                if (datetime != value)
                {
                    datetime = value;
                    RaisePropertyChanged(() => Datetime);
                }
            }
        }

        /// <summary>
        /// 商品总数量
        /// </summary>
        public decimal TotalQuantity
        {
            get { return totalQuantity; }
            set
            {
                // Decimal equality ignores trailing zeros, so assigning 1.00m after 1.0m is
                // ignored and the stored value keeps the scale of the first.
                if (totalQuantity != value)
                {
                    totalQuantity = value;
                    RaisePropertyChanged(() => TotalQuantity);
                }
            }
        }

        /// <summary>
        /// 应收款
        /// </summary>
        [Required(ErrorMessage = "[应收金额]不能为空！")]
        [Range(0, 9999999999999, ErrorMessage = "[应收金额]数值范围不对！")]
        public decimal TotalOriginalAmount
        {
            // The Range bounds resolve to the double overload of RangeAttribute because the upper
            // limit does not fit in int. Validation therefore compares the amount as a double from
            // 0 to 9999999999999 inclusive, and any negative value fails with the range message.
            get { return totalOriginalAmount; }
            set
            {
                if (totalOriginalAmount != value)
                {
                    totalOriginalAmount = value;
                    RaisePropertyChanged(() => TotalOriginalAmount);
                }
            }
        }

        /// <summary>
        /// 实收金额
        /// </summary>
        [Required(ErrorMessage = "[实收金额]不能为空！")]
        [Range(0, 9999999999999, ErrorMessage = "[实收金额]数值范围不对！")]
        public decimal TotalAmount
        {
            get { return totalAmount; }
            set
            {
                // The setter does not enforce the range rule. An out-of-range value is stored and
                // notified, and only a later validation pass reports it.
                if (totalAmount != value)
                {
                    totalAmount = value;
                    RaisePropertyChanged(() => TotalAmount);
                }
            }
        }

        /// <summary>
        /// 毛利
        /// </summary>
        public decimal TotalProfit
        {
            get { return totalProfit; }
            set
            {
                if (totalProfit != value)
                {
                    // A plain stored value: nothing here calculates profit from the items or the
                    // amounts.
                    totalProfit = value;
                    RaisePropertyChanged(() => TotalProfit);
                }
            }
        }

        /// <summary>
        /// 优惠总额
        /// </summary>
        public decimal TotalDiscount { get => totalDiscount; set => totalDiscount = value; }

        /// <summary>
        /// 订单折扣
        /// </summary>
        public decimal WholeDiscount
        {
            get { return wholeDiscount; }
            set
            {
                if (wholeDiscount != value)
                {
                    wholeDiscount = value;
                    RaisePropertyChanged(() => WholeDiscount);
                }
            }
        }

        /// <summary>
        /// 抹零
        /// </summary>
        public decimal Rounding
        {
            get { return rounding; }
            set
            {
                if (rounding != value)
                {
                    // Rounding is held as a separate amount; TotalAmount is not recalculated when
                    // it changes.
                    rounding = value;
                    RaisePropertyChanged(() => Rounding);
                }
            }
        }

        /// <summary>
        /// 收款金额
        /// </summary>
        [Required(ErrorMessage = "[收款金额]不能为空！")]
        [Range(0, 9999999999999, ErrorMessage = "[收款金额]数值范围不对！")]
        public decimal TakeMoney
        {
            get { return takeMoney; }
            set
            {
                if (takeMoney != value)
                {
                    takeMoney = value;
                    RaisePropertyChanged(() => TakeMoney);
                }
            }
        }

        /// <summary>
        /// 找零
        /// </summary>
        [Required(ErrorMessage = "[找零金额]不能为空！")]
        [Range(0, 9999999999999, ErrorMessage = "[找零金额]数值范围不对！")]
        public decimal ChangeMoney
        {
            // Nothing here derives ChangeMoney from TakeMoney and TotalAmount; each value is
            // stored as assigned.
            get { return changeMoney; }
            set
            {
                if (changeMoney != value)
                {
                    changeMoney = value;
                    RaisePropertyChanged(() => ChangeMoney);
                }
            }
        }

        /// <summary>
        /// 店员
        /// </summary>
        public Operator Cashier
        {
            get { return cashier; }
            set
            {
                // Operator is compared with !=, which is reference equality unless Operator
                // overloads it. A different object holding the same data therefore still raises a
                // notification.
                if (cashier != value)
                {
                    cashier = value;
                    RaisePropertyChanged(() => Cashier);
                }
            }
        }

        /// <summary>
        /// 导购员
        /// </summary>
        public Guide Guider
        {
            get { return guider; }
            set
            {
                if (guider != value)
                {
                    guider = value;
                    RaisePropertyChanged(() => Guider);
                }
            }
        }

        /// <summary>
        /// 会员
        /// </summary>
        public Customer2 Customer
        {
            get { return customer; }
            set
            {
                // Replacing the customer leaves CustomerBalance and CustomerPoint unchanged; those
                // snapshots are set separately.
                if (customer != value)
                {
                    customer = value;
                    RaisePropertyChanged(() => Customer);
                }
            }
        }

        /// <summary>
        /// 订单生成时会员余额
        /// </summary>
        public decimal CustomerBalance
        {
            get { return customerBalance; }
            set
            {
                if (customerBalance != value)
                {
                    customerBalance = value;
                    RaisePropertyChanged(() => CustomerBalance);
                }
            }
        }

        /// <summary>
        /// 订单生成时会员积分
        /// </summary>
        public decimal CustomerPoint
        {
            get { return customerPoint; }
            set
            {
                if (customerPoint != value)
                {
                    customerPoint = value;
                    RaisePropertyChanged(() => CustomerPoint);
                }
            }
        }

        /// <summary>
        /// 是否被红冲
        /// </summary>
        public bool IsReversed
        {
            get { return isReversed; }
            set
            {
                // The reversal fields are independent: no setter updates another, so marking a
                // ticket reversed does not fill in the time, remark or operator.
                if (isReversed != value)
                {
                    isReversed = value;
                    RaisePropertyChanged(() => IsReversed);
                }
            }
        }

        /// <summary>
        /// 红冲时间
        /// </summary>
        public string ReverseTime
        {
            get { return reverseTime; }
            set
            {
                if (reverseTime != value)
                {
                    reverseTime = value;
                    RaisePropertyChanged(() => ReverseTime);
                }
            }
        }

        /// <summary>
        /// 红冲备注
        /// </summary>
        public string ReverseRemark
        {
            get { return reverseRemark; }
            set
            {
                if (reverseRemark != value)
                {
                    reverseRemark = value;
                    RaisePropertyChanged(() => ReverseRemark);
                }
            }
        }

        /// <summary>
        /// 红冲操作员
        /// </summary>
        public Operator ReverseCashier
        {
            get { return reverseCashier; }
            set
            {
                if (reverseCashier != value)
                {
                    reverseCashier = value;
                    RaisePropertyChanged(() => ReverseCashier);
                }
            }
        }

        /// <summary>
        /// 送货ID
        /// </summary>
        public long DeliveryId { get => deliveryId; set => deliveryId = value; }

        /// <summary>
        /// 微信订单编号
        /// </summary>
        public string WebOrderNo { get => webOrderNo; set => webOrderNo = value; }

        /// <summary>
        /// 销售类型：收银时非复合支付下保留代号与其相同的支付方式
        /// </summary>
        public int SaleType { get; set; }

        /// <summary>
        /// 订单标记编号
        /// </summary>
        public string MarkNo { get => markNo; set => markNo = value; }

        /// <summary>
        /// 通过会员双倍积分抵扣的金额
        /// </summary>
        public decimal AlreadyCalculatePointToMoney { get => alreadyCalculatePointToMoney; set => alreadyCalculatePointToMoney = value; }

        /// <summary>
        /// 会员积分增量
        /// </summary>
        public decimal CustomerRewardPoint { get => customerRewardPoint; set => customerRewardPoint = value; }

        /// <summary>
        /// 会员积分抵扣的金额
        /// </summary>
        public decimal AppliedMoneyFromCustomerPoint { get => appliedMoneyFromCustomerPoint; set => appliedMoneyFromCustomerPoint = value; }

        /// <summary>
        /// 枱号
        /// </summary>
        public string Tables { get => tables; set => tables = value; }

        /// <summary>
        /// 人数
        /// </summary>
        public int PeopleNum { get => peopleNum; set => peopleNum = value; }

        /// <summary>
        /// 税金
        /// </summary>
        public decimal TaxFee { get => taxFee; set => taxFee = value; }

        /// <summary>
        /// 服务费
        /// </summary>
        public decimal ServiceFee { get => serviceFee; set => serviceFee = value; }

        /// <summary>
        /// 是否消费外卖 1.是, 0.否
        /// </summary>
        public int SpendOutStore { get => spendOutStore; set => spendOutStore = value; }

        /// <summary>
        /// 是否批发
        /// </summary>
        public bool IsWholeSale { get => isWholeSale; set => isWholeSale = value; }

        /// <summary>
        /// 是否退款
        /// </summary>
        public bool IsRefund
        {
            get { return isRefund; }
            set
            {
                if (isRefund != value)
                {
                    isRefund = value;
                    RaisePropertyChanged(() => IsRefund);
                }
            }
        }

        /// <summary>
        /// 是否已锁定
        /// </summary>
        public bool IsLock
        {
            // IsLock is only a stored flag. No setter in this class checks it, so the other
            // properties of a locked ticket can still be changed.
            get { return isLock; }
            set
            {
                if (isLock != value)
                {
                    isLock = value;
                    RaisePropertyChanged(() => IsLock);
                }
            }
        }

        /// <summary>
        /// 是否已上传
        /// </summary>
        public bool IsSent
        {
            get { return isSent; }
            set
            {
                // IsSent applies to the ticket itself and ReveredIsSent to its reversal; the two
                // flags are stored and notified separately.
                if (isSent != value)
                {
                    isSent = value;
                    RaisePropertyChanged(() => IsSent);
                }
            }
        }

        /// <summary>
        /// 红冲单是否已上传
        /// </summary>
        public bool ReveredIsSent
        {
            get { return reveredIsSent; }
            set
            {
                if (reveredIsSent != value)
                {
                    reveredIsSent = value;
                    RaisePropertyChanged(() => ReveredIsSent);
                }
            }
        }

        /// <summary>
        /// 0.未打印，1.已打印（未拉取打印状态），2.已拉取打印状态(打印完成)
        /// </summary>
        public int PrintState { get => printState; set => printState = value; }

        /// <summary>
        /// 订单备注
        /// </summary>
        public string Remarks
        {
            get { return remarks; }
            set
            {
                if (remarks != value)
                {
                    remarks = value;
                    RaisePropertyChanged(() => Remarks);
                }
            }
        }

        /// <summary>
        /// 商品项
        /// </summary>
        public ObservableCollection<TicketItem> TicketItems
        {
            get { return ticketItems; }
            set
            {
                // Replacing the whole collection raises a TicketItems notification so bindings
                // switch to the new list. Adding or removing items raises only the collection's
                // own events.
                if (ticketItems != value)
                {
                    ticketItems = value;
                    RaisePropertyChanged(() => TicketItems);
                }
            }
        }

        /// <summary>
        /// 支付项
        /// </summary>
        public ObservableCollection<TicketPayment> TicketPayments
        {
            get { return ticketPayments; }
            set
            {
                // As with TicketItems, replacing the list notifies, while changes inside it
                // surface through the ObservableCollection events.
                if (ticketPayments != value)
                {
                    ticketPayments = value;
                    RaisePropertyChanged(() => TicketPayments);
                }
            }
        }

        /// <summary>
        /// 优惠券Id
        /// </summary>
        public long PromotionCouponId { get => promotionCouponId; set => promotionCouponId = value; }

        /// <summary>
        /// 优惠券码
        /// </summary>
        public string CouponCode { get => couponCode; set => couponCode = value; }

        /// <summary>
        /// 优惠券
        /// </summary>
        public CouponCodeInfo Coupon { get => coupon; set => coupon = value; }
    }
}
