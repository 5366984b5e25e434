using System.ComponentModel.DataAnnotations;
using System.Reflection;
using App.Customers;

/// <summary>
///  model of ticket payment method
/// </summary>
internal sealed class TicketPayment : EntityBase
{
    #region ATTRIBUTES VARIABLES
    /// <summary>
    /// Payment line of a ticket, with the amount range it must fall within. TicketUid and ItemIndex
    /// are set without change notification. The other properties notify only when the value
    /// actually changes.
    /// </summary>
    private string _ticketUid;
    //unique id of ticket 

    private long _ticketId;
    //auto increasing id of ticket

    //item index of ticket payment 
    private int _itemIndex;

    //payment method
    private PaymentType _paymethod;

    //Amount of payment method model
    private decimal _amount;

    //minium amount limit
    private decimal _minimum;

    //maximum amount limit
    private decimal _maximum;

    //the cashier settled this row's amount
    private bool _isSelected;
    #endregion

    #region CONSTUCTORS
    /// <summary>
    /// constructor
    /// </summary>
    public TicketPayment() : base(EntityBase.ID_NONE)
    {
    }

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="id"></param>
    public TicketPayment(long id) : base(id)
    {
    }
    #endregion

    #region PROPERTIES
    public string TicketUid { get => _ticketUid; set => _ticketUid = value; }

    /// <summary>
    /// get and set identity number of ticket
    /// </summary>
    public long TicketId
    {
        get => _ticketId;
        set
        {
            if (_ticketId != value)
            {
                _ticketId = value;
                RaisePropertyChanged(() => this.TicketId);
            }
        }
    }

    /// <summary>
    /// get and set item index of ticket payment method
    /// </summary>
    public int ItemIndex { get => _itemIndex; set => _itemIndex = value; }

    /// <summary>
    ///  get and set payment method model
    /// </summary>
    public PaymentType PayMethod
    {
        get => _paymethod;
        set
        {
            if (_paymethod != value)
            {
                _paymethod = value;
                RaisePropertyChanged(() => this.PayMethod);

            }
        }
    }

    /// <summary>
    /// get and set amount of payment method model
    /// </summary>
    [DecimalValidation]
    public decimal Amount
    {
        get => _amount;
        set
        {
            if (_amount != value)
            {
                _amount = value;
                RaisePropertyChanged(() => this.Amount);
            }
        }
    }

    /// <summary>
    /// get and set minimum
    /// </summary>
    public decimal Minimum
    {
        get => _minimum;
        set
        {
            if (_minimum != value)
            {
                _minimum = value;
                RaisePropertyChanged(() => this.Minimum);
            }
        }
    }

    /// <summary>
    /// get and set maximum
    /// </summary>
    public decimal Maximum
    {
        get => _maximum;
        set
        {
            if (_maximum != value)
            {
                _maximum = value;
                RaisePropertyChanged(() => this.Maximum);
            }
        }
    }


    /// <summary>
    /// get and set whether the cashier settled this row's amount; every change makes the payment
    /// screen rebalance the other rows around it and recompute the change
    /// </summary>
    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            if (_isSelected != value)
            {
                _isSelected = value;
                RaisePropertyChanged(() => this.IsSelected);
            }
        }
    }

    #endregion

    #region INDEXER
    /// <summary>
    /// Validates one property. columnName must name a public property, otherwise GetProperty
    /// returns null and the lookup throws. The first failing attribute wins and its message is
    /// returned; null means valid.
    /// </summary>
    public override string this[string columnName]
    {
        get
        {
            PropertyInfo property = this.GetType().GetProperty(columnName);
            object value = property.GetValue(this, null);
            object[] atts = property.GetCustomAttributes(false);
            if (atts != null && atts.Length > 0)
            {
                foreach (object att in atts)
                {
                    if (att is DecimalValidationAttribute)
                    {
                        DecimalValidationAttribute ga = att as DecimalValidationAttribute;
                        // The range comes from this instance's Minimum and Maximum, copied onto
                        // the attribute just before the check. Changing them therefore changes
                        // which Amount passes.
                        ga.Minimum = this.Minimum;
                        ga.Maximum = this.Maximum;
                        if (!ga.IsValid(value))
                        {
                            // Removing or adding the name keeps _validPropertyNames in step with
                            // the latest check of each property.
                            _validPropertyNames.Remove(property.Name);
                            _error = ga.ErrorMessage;
                            return _error;
                        }
                    }
                    else if (att is ValidationAttribute)
                    {
                        ValidationAttribute va = att as ValidationAttribute;
                        if (!va.IsValid(value))
                        {
                            _validPropertyNames.Remove(property.Name);
                            _error = va.ErrorMessage;
                            return _error;
                        }
                    }
                }
            }
            _validPropertyNames.Add(property.Name);
            _error = null;
            return _error;
        }
    }

    #endregion

    #region OVERRIDE METHODS
    /// <summary>
    /// text of payment method name and amount
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // PayMethod must be set, otherwise reading its Name throws.
        return string.Format("[PaymentMethod: {0}, Amount: {1}]", PayMethod.Name, Amount);
    }


    #endregion
}
