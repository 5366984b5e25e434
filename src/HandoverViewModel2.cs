/*
 * Carries the totals of one cashier handover for display: the cashier, the start and end times,
 * counts, money amounts, flags, and several lists of payment and promotion summaries. Every
 * property has the same shape: the getter returns its field, and the setter stores the new value
 * and raises a change notification through the base class, in most cases only when the value
 * differs. The four ObservableCollection lists start empty and raise their own collection events
 * when items are added or removed; the property notification fires only when a list is swapped for
 * another instance. handoverPayments is the only list left null at construction, and it feeds the
 * derived text in HandoverPaymentsName.
 */
using System.Data.SQLite;
using System;
using System.Collections.Generic;
using System.Linq;


internal sealed class HandoverViewModel2 : global::App.Customers.EntityBase
{
    /// <summary>
    /// Compared with != in the setter, so whether a new Operator counts as a change depends on that
    /// type's operator, which is reference equality unless Operator overloads it.
    /// </summary>
    private Operator cashier;
    /// <summary>
    /// Times are kept as strings, so the setters compare text, and two spellings of the same moment
    /// count as a change.
    /// </summary>
    private string startDatetime;
    private string endDatetime;
    private int oddNum;
    private int storeOddNum;
    private int netOddNum;
    private int backOddNum;
    /// <summary>
    /// Money totals use decimal so that sums such as 0.10 + 0.20 stay exactly 0.30 instead of
    /// drifting as binary floating point would.
    /// </summary>
    private decimal saleAmount;
    private decimal backAmount;
    private decimal taxAmount;
    private decimal serviceAmount;
    private decimal creditAmount;
    private decimal realCash;
    private decimal revolvingAmount;
    private decimal chargeAmount;
    private decimal giftAmount;
    private decimal incomeExpenseAmount;
    private bool isBlindHandover;
    private int action;
    private bool isSent;
    /// <summary>
    /// Backing list for handoverPayments; it has no initializer and stays null until a list is
    /// assigned.
    /// </summary>
    private System.Collections.Generic.List<HandoverSummary> handoverPaymentItems;
    /// <summary>
    /// These four collections are created here rather than in the constructor, so a fresh instance
    /// binds to empty lists instead of null.
    /// </summary>
    private System.Collections.ObjectModel.ObservableCollection<NoOpHolder> handoverPromotionSummaries = new System.Collections.ObjectModel.ObservableCollection<NoOpHolder>();
    private System.Collections.ObjectModel.ObservableCollection<HandoverSummary> cashierTicketPayments = new System.Collections.ObjectModel.ObservableCollection<HandoverSummary>();
    private System.Collections.ObjectModel.ObservableCollection<HandoverSummary> rechargePayments = new System.Collections.ObjectModel.ObservableCollection<HandoverSummary>();
    private System.Collections.ObjectModel.ObservableCollection<HandoverSummary> buyPassProductPayments = new System.Collections.ObjectModel.ObservableCollection<HandoverSummary>();

    /// <summary>
    /// Nothing to set up beyond the field initializers above.
    /// </summary>
    public HandoverViewModel2()
    {
    }

    public Operator Cashier
    {
        get
        {
            return this.cashier;
        }
        set
        {
            // The guard skips the notification when the same value is written again; every setter
            // below uses the same pattern except handoverPayments.
            if ((this.cashier != value))
            {
                this.cashier = value;
                this.RaisePropertyChanged(() => Cashier);
            }
        }
    }

    public string StartDatetime
    {
        get
        {
            return this.startDatetime;
        }
        set
        {
            if (this.startDatetime != value)
            {
                this.startDatetime = value;
                this.RaisePropertyChanged(() => StartDatetime);
            }
        }
    }

    public string EndDatetime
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
                this.RaisePropertyChanged(() => EndDatetime);
            }
        }
    }

    public int OddNum
    {
        get
        {
            return this.oddNum;
        }
        set
        {
            if (this.oddNum != value)
            {
                this.oddNum = value;
                this.RaisePropertyChanged(() => OddNum);
            }
        }
    }

    public int StoreOddNum
    {
        get
        {
            return this.storeOddNum;
        }
        set
        {
            if (this.storeOddNum != value)
            {
                this.storeOddNum = value;
                this.RaisePropertyChanged(() => StoreOddNum);
            }
        }
    }

    public int NetOddNum
    {
        get
        {
            return this.netOddNum;
        }
        set
        {
            if (this.netOddNum != value)
            {
                this.netOddNum = value;
                this.RaisePropertyChanged(() => NetOddNum);
            }
        }
    }

    public int BackOddNum
    {
        get
        {
            return this.backOddNum;
        }
        set
        {
            if (this.backOddNum != value)
            {
                this.backOddNum = value;
                this.RaisePropertyChanged(() => BackOddNum);
            }
        }
    }

    /// <summary>
    /// Each amount property below follows the guard pattern; the totals are not computed here and
    /// are only as consistent as the values the caller sets.
    /// </summary>
    public decimal SaleAmount
    {
        get
        {
            return this.saleAmount;
        }
        set
        {
            if (this.saleAmount != value)
            {
                this.saleAmount = value;
                this.RaisePropertyChanged(() => SaleAmount);
            }
        }
    }

    public decimal BackAmount
    {
        get
        {
            return this.backAmount;
        }
        set
        {
            if (this.backAmount != value)
            {
                this.backAmount = value;
                this.RaisePropertyChanged(() => BackAmount);
            }
        }
    }

    public decimal TaxAmount
    {
        get
        {
            return this.taxAmount;
        }
        set
        {
            if (this.taxAmount != value)
            {
                this.taxAmount = value;
                this.RaisePropertyChanged(() => TaxAmount);
            }
        }
    }

    public decimal ServiceAmount
    {
        get
        {
            return this.serviceAmount;
        }
        set
        {
            if (this.serviceAmount != value)
            {
                this.serviceAmount = value;
                this.RaisePropertyChanged(() => ServiceAmount);
            }
        }
    }

    public decimal CreditAmount
    {
        get
        {
            return this.creditAmount;
        }
        set
        {
            if (this.creditAmount != value)
            {
                this.creditAmount = value;
                this.RaisePropertyChanged(() => CreditAmount);
            }
        }
    }

    public decimal RealCash
    {
        get
        {
            return this.realCash;
        }
        set
        {
            if (this.realCash != value)
            {
                this.realCash = value;
                this.RaisePropertyChanged(() => RealCash);
            }
        }
    }

    public decimal RevolvingAmount
    {
        get
        {
            return this.revolvingAmount;
        }
        set
        {
            if (this.revolvingAmount != value)
            {
                this.revolvingAmount = value;
                this.RaisePropertyChanged(() => RevolvingAmount);
            }
        }
    }

    public decimal ChargeAmount
    {
        get
        {
            return this.chargeAmount;
        }
        set
        {
            if (this.chargeAmount != value)
            {
                this.chargeAmount = value;
                this.RaisePropertyChanged(() => ChargeAmount);
            }
        }
    }

    public decimal GiftAmount
    {
        get
        {
            return this.giftAmount;
        }
        set
        {
            if (this.giftAmount != value)
            {
                this.giftAmount = value;
                this.RaisePropertyChanged(() => GiftAmount);
            }
        }
    }

    public decimal IncomeExpenseAmount
    {
        get
        {
            return this.incomeExpenseAmount;
        }
        set
        {
            if (this.incomeExpenseAmount != value)
            {
                this.incomeExpenseAmount = value;
                this.RaisePropertyChanged(() => IncomeExpenseAmount);
            }
        }
    }

    public bool IsBlindHandover
    {
        get
        {
            return this.isBlindHandover;
        }
        set
        {
            if (this.isBlindHandover != value)
            {
                this.isBlindHandover = value;
                this.RaisePropertyChanged(() => IsBlindHandover);
            }
        }
    }

    public System.Collections.ObjectModel.ObservableCollection<NoOpHolder> HandoverPromotionSummaries
    {
        get
        {
            return this.handoverPromotionSummaries;
        }
        set
        {
            // Assigning the same instance raises nothing; adding to the current collection is
            // reported by the collection itself, not by this property.
            if ((this.handoverPromotionSummaries != value))
            {
                this.handoverPromotionSummaries = value;
                this.RaisePropertyChanged(() => HandoverPromotionSummaries);
            }
        }
    }

    public System.Collections.ObjectModel.ObservableCollection<HandoverSummary> CashierTicketPayments
    {
        get
        {
            return this.cashierTicketPayments;
        }
        set
        {
            if ((this.cashierTicketPayments != value))
            {
                this.cashierTicketPayments = value;
                this.RaisePropertyChanged(() => CashierTicketPayments);
            }
        }
    }

    public System.Collections.ObjectModel.ObservableCollection<HandoverSummary> RechargePayments
    {
        get
        {
            return this.rechargePayments;
        }
        set
        {
            if ((this.rechargePayments != value))
            {
                this.rechargePayments = value;
                this.RaisePropertyChanged(() => RechargePayments);
            }
        }
    }

    public System.Collections.ObjectModel.ObservableCollection<HandoverSummary> BuyPassProductPayments
    {
        get
        {
            return this.buyPassProductPayments;
        }
        set
        {
            if ((this.buyPassProductPayments != value))
            {
                this.buyPassProductPayments = value;
                this.RaisePropertyChanged(() => BuyPassProductPayments);
            }
        }
    }

    public int Action
    {
        get
        {
            return this.action;
        }
        set
        {
            if (this.action != value)
            {
                this.action = value;
                this.RaisePropertyChanged(() => Action);
            }
        }
    }

    public bool IsSent
    {
        get
        {
            return this.isSent;
        }
        set
        {
            if (this.isSent != value)
            {
                this.isSent = value;
                this.RaisePropertyChanged(() => IsSent);
            }
        }
    }

    /// <summary>
    /// A plain List; replacing it refreshes bindings on HandoverPaymentsName, but adding to it does
    /// not.
    /// </summary>
    public System.Collections.Generic.List<HandoverSummary> handoverPayments
    {
        get
        {
            return this.handoverPaymentItems;
        }
        set
        {
            // There is no equality check, so assigning the same list again still raises the
            // notification, and it is raised for HandoverPaymentsName rather than for this
            // property.
            this.handoverPaymentItems = value;
            this.RaisePropertyChanged(() => HandoverPaymentsName);
        }
    }

    /// <summary>
    /// Builds one line per payment Id, in the order in which each Id first appears, made of the
    /// first non-blank name, a colon and the summed amount.
    /// </summary>
    public string HandoverPaymentsName
    {
        get
        {
            string paymentNames = "";
            // An unassigned handoverPayments is treated as an empty list, because the list is never
            // initialised by this class.
            var payments = from item in handoverPayments ?? new System.Collections.Generic.List<HandoverSummary>()
                           group item by item.Id into newGroup
                           select newGroup;
            // Grouping keeps every item of an Id together, so payments split over several entries
            // are merged into one line.
            foreach (var item in payments)
            {
                // If no entry in the group has a non-blank name, the label stays empty and the
                // line starts with the colon.
                string paymentName = string.Empty;
                // new decimal() is zero, the starting point for the running sum.
                decimal amount = new decimal();
                foreach (var item2 in item)
                {
                    // The first entry with a non-blank name supplies the label; later names for
                    // the same Id are ignored, but every amount is still summed. For example,
                    // entries (Id 1, Cash, 10), (Id 1, blank, 5) and (Id 2, Card, 20) give Cash:15
                    // and Card:20.
                    if (string.IsNullOrWhiteSpace(paymentName))
                    {
                        paymentName = item2.Name;
                    }
                    amount += item2.Amount;
                }
                // Concatenation formats the amount with decimal's default ToString, which follows
                // the current culture's decimal separator, and each line ends with a carriage
                // return and a line feed.
                paymentNames = paymentNames + paymentName + ":" + amount + "\r\n";
            }                
            // Drops the trailing line separator. An empty payment list gives an empty string.
            return paymentNames.TrimEnd('\r', '\n');
        }
    }
}
