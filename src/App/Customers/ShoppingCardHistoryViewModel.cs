using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using MahApps.Metro.Controls.Dialogs;
using ToastNotifications.Messages;
using Dortetia.Pos.App.Sdk.Vo;

namespace App.Customers
{
    /// <summary>
    /// Dialog view model that fetches the customer's shopping-card history (储值抵扣明细) from the
    /// server while a progress dialog is shown.
    /// </summary>
    internal sealed class ShoppingCardHistoryViewModel : SettingsViewModelBase
    {
        private ShoppingCardService2 shoppingCardService;

        public ShoppingCardHistoryViewModel(IDialogCoordinator dialogCoordinator, Customer2 customer) : base(dialogCoordinator)
        {
            shoppingCardService = ShoppingCardService2.GetInstance();
            SearchCommand = new RelayCommand(Search, false);
            CloseCommand = new RelayCommand(() => IsOpen = false, false);
            Customer = customer;
            HistoryItems = new ObservableCollection<SdkShoppingCardHistory>();
        }

        public Customer2 Customer { get; private set; }

        public ObservableCollection<SdkShoppingCardHistory> HistoryItems { get; private set; }

        public RelayCommand SearchCommand { get; private set; }

        public RelayCommand CloseCommand { get; private set; }

        private async void Search()
        {
            HistoryItems.Clear();
            string message = string.Empty;
            ProgressDialogController controller = await dialogCoordinator.ShowProgressAsync(this, "储值明细", message, false, new MetroDialogSettings
            {
                ColorScheme = MetroDialogColorScheme.Inverted,
                AnimateShow = false,
                AnimateHide = false
            });
            controller.SetIndeterminate();
            await Task.Run(() => message = LoadHistory());
            await controller.CloseAsync();
            if (SubmitSuccessed)
            {
                Successed = true;
            }
            else
            {
                notifier.ShowError("获取储值明细失败:" + message);
            }
        }

        /// <summary>
        /// Runs on a worker thread; the rows are added on the UI thread. Returns the server or
        /// exception message.
        /// </summary>
        private string LoadHistory()
        {
            ShoppingCardHistoryResponse response = null;
            try
            {
                response = shoppingCardService.GetShoppingCardHistory(Customer.Id);
                if (response.Successed && response.GetShoppingCardHistories() != null)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() => response.GetShoppingCardHistories().ForEach(HistoryItems.Add));
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                response = new ShoppingCardHistoryResponse(false, ex.Message);
            }
            finally
            {
                SubmitSuccessed = response.Successed;
            }
            return response.Msg;
        }
    }
}
