/*
 * Lists stored stock-flow records and lets the cashier accept or refuse the selected one; the
 * decision goes to the service and is then saved locally. The constructor wires the commands and
 * the collection handler, then loads records from the repository, adding each Id once. Accept and
 * Refuse run Confirm with status 1 or 2, and only while the selected record's Status is 0. Confirm
 * shows a progress dialog, runs SendConfirm on a background task and reads the SubmitSuccessed
 * flag that SendConfirm sets. OnKeyDown maps F1, Up, Down, Ctrl+Q and Ctrl+J to help, selection
 * moves and the two commands.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Reflection;
using App.Customers;
using Dortetia.Pos.App.Sdk.Response.StockFlow;

internal sealed class StockFlowConfirmViewModel : SettingsViewModelBase
{
    StockFlowRepository StockFlowRepository;
    ProductRepository3 ProductRepository;
    CategoryService CategoryService;
    EntityRepository EntityRepository;
    StockFlowService StockFlowService;
    public ObservableCollection<StockFlowRecord> stockFlows = new ObservableCollection<StockFlowRecord>();

    public StockFlowConfirmViewModel(IDialogCoordinator instance)
        : base(instance)
    {
        StockFlowRepository = StockFlowRepository.GetInstance();
        ProductRepository = ProductRepository3.GetInstance();
        CategoryService = CategoryService.GetInstance();
        EntityRepository = EntityRepository.GetInstance();
        StockFlowService = StockFlowService.GetInstance();

        CloseCommand = new RelayCommand(Close);
        AcceptCommand = new RelayCommand(() => Confirm(1), CanAccept);
        RefuseCommand = new RelayCommand(() => Confirm(2), CanRefuse);
        PrintCommand = new RelayCommand(Print, CanPrint);

        HelpCommand = new RelayCommand(Help);

        // The handler is subscribed before the first load so that records added by LoadStockFlows
        // get their PropertyChanged handler through this event.
        StockFlows.CollectionChanged += StockFlows_CollectionChanged;
        LoadStockFlows();
    }

    /// <summary>
    /// In this static initializer GetCurrentMethod is the type initializer, so the key is this
    /// class's full name followed by "_SHOW"; ShowHelp tags its message with it.
    /// </summary>
    public static readonly string MessageKey = string.Concat(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, "_SHOW");

    public ObservableCollection<StockFlowRecord> StockFlows
    {
        get { return stockFlows; }
        set
        {
            if (stockFlows != value)
            {
                stockFlows = value;
                this.RaisePropertyChanged(() => StockFlows);
            }
        }
    }

    StockFlowRecord _selectedItem;
    public StockFlowRecord SelectedItem
    {
        get { return _selectedItem; }
        set
        {
            if (_selectedItem != value)
            {
                _selectedItem = value;
                this.RaisePropertyChanged(() => SelectedItem);
            }
        }
    }
    public RelayCommand CloseCommand { get; private set; }
    public RelayCommand AcceptCommand { get; private set; }
    public RelayCommand RefuseCommand { get; private set; }
    public RelayCommand PrintCommand { get; private set; }
    public RelayCommand HelpCommand { get; private set; }

    /// <summary>
    /// Keeps handlers in step with the list: removed records are unsubscribed and added ones
    /// subscribed.
    /// </summary>
    void StockFlows_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems != null)
        {
            foreach (INotifyPropertyChanged model in e.OldItems)
            {
                model.PropertyChanged -= StockFlow_PropertyChanged;
            }
        }
        if (e.NewItems != null)
        {
            foreach (INotifyPropertyChanged model in e.NewItems)
            {
                model.PropertyChanged += StockFlow_PropertyChanged;
            }
        }
    }

    void StockFlow_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {

    }

    void LoadStockFlows()
    {
        var _orgstockflows = StockFlowRepository.GetAllStockFlows();
        // Adds only records whose Id is not yet in the list, so it can run again after a confirm
        // without duplicating rows; each added record's items also get the item handler.
        foreach (var cashier in _orgstockflows)
        {
            var stockflow = StockFlows.FirstOrDefault(item => item.Id == cashier.Id);
            if (stockflow == null)
            {
                foreach (var stockflowitem in cashier.StockFlowItems)
                {
                    stockflowitem.PropertyChanged += StockFlowItem_PropertyChanged;
                }

                StockFlows.Add(cashier);
            }
        }
    }

    void StockFlowItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {

    }

    void Close()
    {
        IsOpen = false;
    }

    bool CanAccept()
    {
        // Both commands need a selection whose Status is 0; once a confirm succeeds, Status
        // becomes 1 or 2 and both turn off.
        return SelectedItem != null && SelectedItem.Status == 0;
    }

    bool CanRefuse()
    {
        return SelectedItem != null && SelectedItem.Status == 0;
    }

    void Print()
    {

    }

    bool CanPrint()
    {
        return SelectedItem != null;
    }

    void Help()
    {
        ShowHelp();
    }

    /// <summary>
    /// status is 1 for accept and 2 for refuse. The pending-status check is repeated here, so a
    /// call with no pending selection does nothing. Because this is async void, exceptions that
    /// escape it are not returned to any caller.
    /// </summary>
    async void Confirm(int status)
    {
        string json = string.Empty;
        if (SelectedItem != null && SelectedItem.Status == 0)
        {
            // The dialog has no cancel button, and its message is json, which is still empty at
            // this point.
            var progressController = await dialogCoordinator.ShowProgressAsync(this, "等待", json, false, new MetroDialogSettings { ColorScheme = MetroDialogColorScheme.Inverted, AnimateShow = false, AnimateHide = false });
            progressController.SetIndeterminate();

            // SendConfirm runs on a pool thread and reads SelectedItem there; json receives the
            // service or exception message.
            Task task = new Task(() =>
            {
                json = SendConfirm(status);

            });
            task.Start();
            await task;

            await progressController.CloseAsync();

            // SubmitSuccessed, set in SendConfirm's finally block, decides which message is shown.
            if (task.IsCompleted)
            {
                if (SubmitSuccessed)
                {
                    // The confirmed record is dropped, the list is refilled from the repository,
                    // and the first record is selected if any remain; if the list ends up empty,
                    // SelectedItem still holds the removed record.
                    StockFlows.Remove(SelectedItem);
                    LoadStockFlows();
                    if (StockFlows.Count > 0)
                    {
                        SelectedItem = StockFlows[0];
                    }


                    MessageBox.Show("操作成功.", "提示", MessageBoxButton.OK);
                }
                else
                {
                    MessageBox.Show(string.Concat("操作失败", json), "提示", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
    }

    /// <summary>
    /// Returns the response message and leaves the outcome in SubmitSuccessed, which is cleared
    /// first so a true from an earlier attempt cannot carry over. An exception becomes a failed
    /// response carrying its message, so the finally block has a response to read.
    /// </summary>
    string SendConfirm(int status)
    {
        SubmitSuccessed = false;
        StockFlowConfirmResponse response = null;
        try
        {
            response = StockFlowService.ConfirmStockFlow(SelectedItem.Id, status, AppSession.GetInstance().Cashier.Name);
            if (response.Successed)
            {
                // The local record changes only after the service reports success: it gets the new
                // status, the current cashier's name and IsSent = 1, and is then stored.
                SelectedItem.Status = status;
                SelectedItem.CashierName = AppSession.GetInstance().Cashier.Name;
                SelectedItem.IsSent = 1;
                StockFlowRepository.ModifyStockFlow(SelectedItem);
            }
        }
        catch (Exception ex)
        {
            logger.Error(ex);
            response = new StockFlowConfirmResponse { Successed = false, Msg = ex.Message };
        }
        finally
        {
            SubmitSuccessed = response.Successed;
        }

        return response.Msg;
    }

    protected void ShowHelp()
    {
        MessageDialogViewModel context = new MessageDialogViewModel(DialogCoordinator.Instance, "Content in NotificationMessage");

        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(
            context,
            StockFlowConfirmViewModel.MessageKey));
    }

    public void OnKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.F1)
        {
            HelpCommand.Execute(null);
            e.Handled = true;
            return;
        }

        // Up and Down move the selection one row and stop at the ends without marking the key
        // handled. With no selection IndexOf returns -1, so Down selects row 0 and Up does
        // nothing.
        if (e.Key == Key.Up)
        {
            var index = StockFlows.IndexOf(SelectedItem);
            if (index > 0)
            {
                SelectedItem = StockFlows[index - 1];
                return;
            }
        }
        else if (e.Key == Key.Down)
        {
            var index = StockFlows.IndexOf(SelectedItem);
            if (index < StockFlows.Count - 1)
            {
                SelectedItem = StockFlows[index + 1];
                return;
            }
        }
        else
        {
            // Ctrl+Q accepts and Ctrl+J refuses; the modifier test is exact, so Ctrl+Shift+Q does
            // not match.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control
                       && e.Key == Key.Q)
            {
                AcceptCommand.Execute(null);
                e.Handled = true;
                return;
            }

            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control
                      && e.Key == Key.J)
            {
                RefuseCommand.Execute(null);
                e.Handled = true;
            }
        }
    }

}
