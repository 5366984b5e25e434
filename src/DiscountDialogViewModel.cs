/*
 * Backs a discount dialog: the view binds Discount and ClearDecimal, and both commands end the
 * dialog by setting IsOpen to false. Each bindable property raises a change notification only when
 * its value actually changes. OkCommand normalizes the input through Confirm and sets Successed
 * before closing. CloseCommand closes without touching Successed, so after IsOpen turns false a
 * caller can read Successed to tell the two outcomes apart.
 */
using System.Reflection;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using log4net;

internal sealed class DiscountDialogViewModel : ViewModelBase
{
    private bool successed;
    private decimal? discount;
    private bool clearDecimal;
    private RelayCommand closeCommand;
    private RelayCommand okCommand;
    protected ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    private bool isOpen = true;

    public DiscountDialogViewModel()
    {
        CloseCommand = new RelayCommand(ExecuteClose);
        OkCommand = new RelayCommand(ExecuteOk);
    }

    public bool IsOpen
    {
        get { return isOpen; }
        set
        {
            if (isOpen != value)
            {
                isOpen = value;
                RaisePropertyChanged(() => IsOpen);
            }
        }
    }

    public bool Successed
    {
        get { return successed; }
        set
        {
            if (successed != value)
            {
                successed = value;
                RaisePropertyChanged(() => Successed);
            }
        }
    }

    public decimal? Discount
    {
        get { return discount; }
        set
        {
            if (discount != value)
            {
                discount = value;
                RaisePropertyChanged(() => Discount);
            }
        }
    }

    public bool ClearDecimal
    {
        get { return clearDecimal; }
        set
        {
            if (clearDecimal != value)
            {
                clearDecimal = value;
                RaisePropertyChanged(() => ClearDecimal);
            }
        }
    }

    public RelayCommand CloseCommand
    {
        get { return closeCommand; }
        private set { closeCommand = value; }
    }

    public RelayCommand OkCommand
    {
        get { return okCommand; }
        private set { okCommand = value; }
    }

    private void Close()
    {
        IsOpen = false;
    }

    /// <summary>
    /// Normalizes the pair before closing. ClearDecimal true with no Discount keeps that state, and
    /// any other case fills a missing Discount with 100 and clears ClearDecimal. Example:
    /// ClearDecimal true with Discount 15 gives Discount 15 and ClearDecimal false. ClearDecimal
    /// false with Discount null gives Discount 100.
    /// </summary>
    private void Confirm()
    {
        int fullDiscount = 100;
        if (ClearDecimal && !Discount.HasValue)
        {
            ClearDecimal = true;
        }
        else
        {
            if (!Discount.HasValue)
            {
                Discount = fullDiscount;
            }
            ClearDecimal = false;
        }
        Successed = true;
        Close();
    }

    private void ExecuteClose()
    {
        Close();
    }

    private void ExecuteOk()
    {
        Confirm();
    }
}
