/*
 * Fetches a customer's pass product history from PassProductService on demand and fills the static
 * HistoryItems collection. Nothing loads in the constructor. SearchCommand runs Search, which
 * clears the list, shows a progress dialog and runs LoadHistory in a separate task. It then
 * reports by toast according to the SubmitSuccessed flag that LoadHistory sets. CloseCommand only
 * clears IsOpen.
 */
using Localizer = StringTable;
using System;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using System.Windows;
using MahApps.Metro.Controls.Dialogs;
using System.Collections.ObjectModel;
using MahApps.Metro.Controls;
using GalaSoft.MvvmLight;

using GalaSoft.MvvmLight.Command;
using ToastNotifications.Messages;
using System.Threading.Tasks;
using log4net;
using Dortetia.Pos.App.Sdk.Vo;
using Dortetia.Pos.App.Sdk.Request.PassProduct;
using Dortetia.Pos.App.Sdk.Response.PassProduct;

namespace App.Customers
{
    internal sealed class PassProductHistoryViewModel : SettingsViewModelBase
    {
        // Fields
        private PassProductService passProductService;
        private Customer2 customer;
        private GalaSoft.MvvmLight.Command.RelayCommand closeCommand;
        private GalaSoft.MvvmLight.Command.RelayCommand searchCommand;

        // Methods
        public PassProductHistoryViewModel(MahApps.Metro.Controls.Dialogs.IDialogCoordinator dialogCoordinator, Customer2 customer) : base(dialogCoordinator)
        {
            passProductService = PassProductService.GetInstance();
            SearchCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnSearch, false);
            CloseCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnClose, false);
            Customer = customer;
        }

        #region 对象

        /// <summary>
        /// The collection is static, so all instances share one list, and a Search in any of them
        /// replaces what the others show.
        /// </summary>
        public static ObservableCollection<SdkCustomerPassProductHistory> HistoryItems =new  ObservableCollection<SdkCustomerPassProductHistory>();

        #endregion

        #region 属性集

        public Customer2 Customer
        {
            get
            {
                return this.customer;
            }
            set
            {
                if (this.customer != value)
                {
                    this.customer = value;
                    base.RaisePropertyChanged<Customer2>(() => Customer);
                }
            }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand CloseCommand
        {
            get
            {
                return this.closeCommand;
            }
            private set
            {
                this.closeCommand = value;
            }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand SearchCommand
        {
            get
            {
                return this.searchCommand;
            }
            private set
            {
                this.searchCommand = value;
            }
        }

        #endregion

        #region 命令
        private async void  Search()
		{
			HistoryItems.Clear();
            string message = string.Empty;
			// ConfigureAwait(true) resumes on the captured context, so the later dialog, toast and
			// flag calls stay on the UI thread.
			ProgressDialogController controller = await dialogCoordinator.ShowProgressAsync(this, Localizer.edr(-922832334), message, false, new MetroDialogSettings
            {
                ColorScheme = MetroDialogColorScheme.Inverted,
                AnimateShow = false,
                AnimateHide = false
			}).ConfigureAwait(true);

			controller.SetIndeterminate();
			// The task body writes the captured message variable. It is read only after await
			// task, so the failure toast shows the Msg that LoadHistory returned.
			Task task = new Task(delegate ()
			{
				message = LoadHistory();

			});
			task.Start();
			await task;
			await controller.CloseAsync();
			// SubmitSuccessed is assigned in LoadHistory's finally block, so it reflects this run
			// whether the call succeeded, failed or threw.
			if (SubmitSuccessed)
			{
				ToastNotifications.Messages.SuccessExtensions.ShowSuccess(this.notifier, Localizer.edr(-922832339));
				Successed = true;
			}
			else
			{
				ToastNotifications.Messages.ErrorExtensions.ShowError(this.notifier, Localizer.edr(-922830875) + message);
			}
		}

        private void Close()
        {
            IsOpen=false;
        }
        #endregion

        #region HTTP


        /// <summary>
        /// Runs off the UI thread. On success, the items are added through
        /// DispatcherHelper.CheckBeginInvokeOnUI, which queues the adds to the UI thread when
        /// called from another thread. They may therefore appear after this method returns. Any
        /// exception is logged and turned into a failed response carrying the exception's message,
        /// including one from reading Successed on a null response. As a result, response is never
        /// null in finally or at the return.
        /// </summary>
        private String LoadHistory()
        {
            PassProductHistoryResponse response = null;
            try
            {
                response = passProductService.GetPassProductHistory(Customer.Id);
                if (response.Successed)
                {
                    GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(
                        () =>
                        {
                             
                            foreach (SdkCustomerPassProductHistory history in response.GetPassProductHistories())
                            {
                                HistoryItems.Add(history);
                            } 
                        });
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                response = new PassProductHistoryResponse()
                {
                    Successed = false,
                    Msg = ex.Message
                };
            }
            finally
            {
                SubmitSuccessed = response.Successed;
            }

            return response.Msg;
        }
        #endregion

        private void OnSearch()
        {
            this.Search();
        }
        private void OnClose()
        {
            this.Close();
        }
    }
}
