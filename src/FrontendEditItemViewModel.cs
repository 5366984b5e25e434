/*
 * Backs an edit dialog for one cart line. Setting CartItem copies the line's price, discounts,
 * quantity, guider and remarks into local properties and listens for the line's changes. Price,
 * ManualDiscount and ManualDiscountAmount are kept in step: each setter derives the other two from
 * CartItem.OriginalPrice, and Recalculate sets SubAmount to Price times Quantity. OK sets
 * Successed before closing, while Close only closes, so a caller can tell a confirm from a cancel.
 * Guider selection is sent out through the MvvmLight messenger, and the result is read back from
 * the view model carried by the message.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls.Dialogs;

internal sealed class FrontendEditItemViewModel : SettingsViewModelBase
{
    /// <summary>
    /// Messenger token made from this type's full name joined with a string-table value; only
    /// recipients registered with the same token receive the guider-selection message.
    /// </summary>
    public static readonly string GuiderSelectionToken = string.Concat(MethodBase.GetCurrentMethod().DeclaringType.FullName, StringTable.Get(-922830566));

    private CartLineViewModel cartItem;
    private bool isManualDiscountAmount;
    private decimal manualDiscount;
    private decimal manualDiscountAmount;
    private decimal price;
    private decimal quantity;
    private decimal subAmount;
    private Guide guider;
    private string remarks;
    private RelayCommand closeCommand;
    private RelayCommand okCommand;
    private RelayCommand selectGuiderCommand;

    public FrontendEditItemViewModel(IDialogCoordinator dialogCoordinator) : base(dialogCoordinator)
    {
        CloseCommand = new RelayCommand(ExecuteClose, false);
        OkCommand = new RelayCommand(ExecuteOk, CanExecuteOk, false);
        SelectGuiderCommand = new RelayCommand(ExecuteSelectGuider, false);
    }

    public CartLineViewModel CartItem
    {
        get { return cartItem; }
        set
        {
            // The old line is unsubscribed before the field changes, otherwise its later edits
            // would still run Recalculate here; the new line is loaded first and then subscribed.
            if (cartItem != value)
            {
                if (CartItem != null)
                {
                    CartItem.PropertyChanged -= OnCartItemPropertyChanged;
                }
                cartItem = value;
                LoadFromCartItem();
                if (CartItem != null)
                {
                    CartItem.PropertyChanged += OnCartItemPropertyChanged;
                }
                RaisePropertyChanged(() => CartItem);
            }
        }
    }

    /// <summary>
    /// Two property names from the string table trigger Recalculate; any other change on the line
    /// is ignored.
    /// </summary>
    private void OnCartItemPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName.Equals(StringTable.Get(-923112600)))
        {
            Recalculate();
            return;
        }
        if (e.PropertyName == StringTable.Get(-922830533))
        {
            Recalculate();
        }
    }

    public bool HasAuth
    {
        get { return Authorizer.CurrentCashierHasPermission(StringTable.Get(-923102140)); }
    }

    public bool IsCustomerDiscount
    {
        get { return CartItem.IsCustomerDiscount; }
    }

    public bool IsManualDiscountAmount
    {
        get { return isManualDiscountAmount; }
        set
        {
            if (isManualDiscountAmount != value)
            {
                isManualDiscountAmount = value;
                RaisePropertyChanged(() => IsManualDiscountAmount);
            }
        }
    }

    public decimal ManualDiscount
    {
        get { return manualDiscount; }
        set
        {
            // Only positive values that differ from the current one are taken. Price follows as a
            // percentage of the original: OriginalPrice 80 and ManualDiscount 75 give Price 80 *
            // 75 / 100 = 60.
            if (manualDiscount != value && value > decimal.Zero)
            {
                // Stored before Price is set because Price's setter computes the percentage back
                // (60 / 80 * 100 = 75); finding it equal, the guard ends the round trip.
                manualDiscount = value;
                Price = CartItem.OriginalPrice * ManualDiscount / 100m;
                RaisePropertyChanged(() => ManualDiscount);
            }
        }
    }

    public decimal ManualDiscountAmount
    {
        get { return manualDiscountAmount; }
        set
        {
            // Amounts at or above OriginalPrice are dropped, so the derived Price stays above
            // zero; with OriginalPrice 80, an amount of 20 gives Price 60.
            if (manualDiscountAmount != value && value < CartItem.OriginalPrice)
            {
                manualDiscountAmount = value;
                Price = CartItem.OriginalPrice - ManualDiscountAmount;
                RaisePropertyChanged(() => ManualDiscountAmount);
            }
        }
    }

    [Range(0.01, 999999999.0)]
    public decimal Price
    {
        get { return price; }
        set
        {
            // Zero and negative prices are ignored. CartItem.OriginalPrice must be non-zero, since
            // the percentage divides by it.
            if (price != value && value > decimal.Zero)
            {
                price = value;
                ManualDiscount = Price / CartItem.OriginalPrice * 100m;
                ManualDiscountAmount = CartItem.OriginalPrice - Price;
                // Runs after both discount fields are synced, so SubAmount uses the new price.
                Recalculate();
                RaisePropertyChanged(() => Price);
            }
        }
    }

    [Range(0.01, 999999999.0)]
    public decimal Quantity
    {
        get { return quantity; }
        set
        {
            if (quantity != value && value > decimal.Zero)
            {
                quantity = value;
                Recalculate();
                RaisePropertyChanged(() => Quantity);
            }
        }
    }

    [Range(0.01, 999999999.0)]
    public decimal SubAmount
    {
        get { return subAmount; }
        set
        {
            if (subAmount != value)
            {
                subAmount = value;
                RaisePropertyChanged(() => SubAmount);
            }
        }
    }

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

    public RelayCommand SelectGuiderCommand
    {
        get { return selectGuiderCommand; }
        private set { selectGuiderCommand = value; }
    }

    private void Close()
    {
        IsOpen = false;
    }

    private void Confirm()
    {
        // Successed is set before IsOpen goes false, so anything reacting to the close already
        // sees the confirmed result.
        Successed = true;
        Close();
    }

    private void SelectGuider()
    {
        GuiderSelectViewModel viewModel = new GuiderSelectViewModel(DialogCoordinator.Instance);
        // Preselects the entry whose Id matches the current guider; with no guider set, nothing is
        // preselected.
        viewModel.SelectedItem = viewModel.Guiders.FirstOrDefault(IsCurrentGuider);
        // MvvmLight's Send calls registered recipients synchronously, so Successed below is read
        // after the handler for GuiderSelectionToken returns; Guider changes only when that
        // handler left Successed true.
        Messenger.Default.Send(new NotificationMessage<object>(viewModel, GuiderSelectionToken));
        if (viewModel.Successed)
        {
            Guider = viewModel.SelectedItem;
        }
    }

    private void Recalculate()
    {
        // Unless the line is flagged IsManualDiscount, an edited price is discarded: Price returns
        // to OriginalPrice, ManualDiscount to 100 and the amount to 0. With Price 60 and Quantity
        // 3, SubAmount becomes 180.
        if (!CartItem.IsManualDiscount)
        {
            Price = CartItem.OriginalPrice;
            ManualDiscount = 100m;
            ManualDiscountAmount = decimal.Zero;
        }
        SubAmount = Price * Quantity;
    }

    private void LoadFromCartItem()
    {
        Price = CartItem.Price;
        ManualDiscount = CartItem.ManualDiscount;
        ManualDiscountAmount = CartItem.ManualDiscountAmount;
        Quantity = CartItem.Quantity;
        Guider = CartItem.Guider;
        Remarks = CartItem.Remarks;
        // The setters above skip unchanged and non-positive values, so this final call keeps
        // SubAmount matching the loaded line even when none of them fired.
        Recalculate();
    }

    private void ExecuteClose()
    {
        Close();
    }

    private void ExecuteOk()
    {
        Confirm();
    }

    private bool CanExecuteOk()
    {
        return IsValidated;
    }

    private void ExecuteSelectGuider()
    {
        SelectGuider();
    }

    private bool IsCurrentGuider(Guide item)
    {
        // Matches by Id, so a list entry matches even when it is a different object from Guider;
        // returns false when no guider is set.
        return Guider != null && item.Id == Guider.Id;
    }
}
