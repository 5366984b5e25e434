/*
 * View model for a dialog that creates a new customer record. The constructor wires the three
 * commands and, if the user has the needed permission, seeds a blank customer and a shared
 * category list that holds only the default category. The load command fetches categories on a
 * worker task and appends them on the UI thread. The submit command posts the customer on a worker
 * task behind a progress dialog. Both paths report through success flags and close the dialog by
 * clearing IsOpen.
 */
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using Dortetia.Pos.App.Sdk.Response.Customer;
using Dortetia.Pos.App.Sdk.Response.CustomerCategory;

namespace App.Customers
{
    internal sealed class CustomerAddDialogViewModel : SettingsViewModelBase
    {
        CustomerClient customerClient;
        CustomerCategoryClient categoryClient;
        Customer2 customer;
        RelayCommand loadCommand;
        RelayCommand submitCommand;
        RelayCommand closeCommand;

        /// <summary>
        /// 消费方式列表
        /// </summary>
        public static ObservableCollection<CustomerCategory2> customerCategories = new ObservableCollection<CustomerCategory2>();

        public Customer2 Customer
        {
            get { return customer; }
            set
            {
                if (customer != value)
                {
                    customer = value;
                    RaisePropertyChanged(() => Customer);
                }
            }
        }

        public RelayCommand LoadCommand { get => loadCommand; private set => loadCommand = value; }
        public RelayCommand SubmitCommand { get => submitCommand; private set => submitCommand = value; }
        public RelayCommand CloseCommand { get => closeCommand; private set => closeCommand = value; }

        public CustomerAddDialogViewModel(IDialogCoordinator coordinator)
            : base(coordinator)
        {
            customerClient = CustomerClient.GetInstance();
            categoryClient = CustomerCategoryClient.GetInstance();
            LoadCommand = new RelayCommand(ExecuteLoad);
            SubmitCommand = new RelayCommand(ExecuteSubmit, CanSubmit);
            CloseCommand = new RelayCommand(ExecuteClose);
            // Without the permission the dialog closes before InitCustomer runs, so Customer stays
            // null and CanSubmit stays false.
            if (HasDisableNewCustomerAuth)
            {
                MessageBox.Show("米西米西！您没有【开通会员】的权限，请让老板重新赋权！开工开工！", "警告", MessageBoxButton.OK, MessageBoxImage.Warning);
                Close();
                return;
            }
            InitCustomer();
        }

        void InitCustomer()
        {
            // The category list is static and therefore shared by every instance. Clearing it
            // first stops a reopened dialog from keeping entries from earlier loads.
            customerCategories.Clear();
            customerCategories.Add(CustomerCategory2.DefaultCustomerCategory);
            Customer = new Customer2()
            {
                CustomerCategory = CustomerCategory2.DefaultCustomerCategory
            };
        }

        async void LoadCategories()
        {
            var reason = string.Empty;
            // FetchCategories blocks on the client call, so it runs on a started Task. reason is
            // written on that worker and read only after the await resumes.
            var task = new Task(() => { reason = FetchCategories(); });
            task.Start();
            await task;
            if (!Successed)
            {
                MessageBox.Show($"{reason}", "消费方式获取", MessageBoxButton.OK, MessageBoxImage.Error);
                Close();
                return;
            }
            // After a successful load the flag is reset to false. A later true value then comes
            // from another fetch or from Submit after a successful save.
            Successed = false;
        }

        string FetchCategories()
        {
            CustomerCategoriesGetResponse response = null;
            try
            {
                response = categoryClient.GetCustomerCategories();
                if (response.Successed)
                {
                    List<CustomerCategory2> categories = CustomerMapper.ToCategoryList(response.SdkCustomerCategories);
                    // The bound collection is changed on the dispatcher thread. This invoke is not
                    // awaited, so the items may arrive after LoadCategories has already resumed.
                    DispatcherHelper.CheckBeginInvokeOnUI(new Action(delegate
                    {
                        foreach (var item in categories)
                        {
                            customerCategories.Add(item);
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null response from the client, becomes an unsuccessful
                // response carrying the exception message. This way the finally block and the
                // return both see a non-null response.
                logger.Error(ex);
                response = new CustomerCategoriesGetResponse()
                {
                    Successed = false,
                    Msg = ex.Message
                };
            }
            finally
            {
                Successed = response.Successed;
            }
            return response.Msg;
        }

        async void Submit()
        {
            var settings = new MetroDialogSettings()
            {
                ColorScheme = MetroDialogColorScheme.Inverted,
                AnimateHide = false,
                AnimateShow = false
            };
            // The progress dialog cannot be cancelled and shows an indeterminate bar during the
            // save. It is closed before any message box appears.
            var info = await dialogCoordinator.ShowProgressAsync(this, "会员信息添加", $"{string.Empty}", false, settings);
            info.SetIndeterminate();
            var reason = string.Empty;
            var task = new Task(() => { reason = SubmitCustomer(); });
            task.Start();
            await task;
            await info.CloseAsync();
            if (SubmitSuccessed)
            {
                MessageBox.Show($"恭喜！会员信息添加成功！", "会员信息添加", MessageBoxButton.OK);
                Successed = true;
                Close();
                return;
            }

            // On failure the dialog stays open and Successed is left unchanged.
            MessageBox.Show($"操作失败，详情如下：{reason}", "会员信息添加", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        string SubmitCustomer()
        {
            CustomerAddResponse response = null;
            try
            {
                response = customerClient.AddCustomer(Customer);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                response = new CustomerAddResponse()
                {
                    Successed = false,
                    Msg = ex.Message
                };
            }
            finally
            {
                // SubmitSuccessed, not Successed, carries the save result back to Submit, which
                // reads it after awaiting the task.
                SubmitSuccessed = response.Successed;
            }
            return response.Msg;
        }

        void Close()
        {
            IsOpen = false;
        }

        void ExecuteLoad()
        {
            LoadCategories();
        }

        void ExecuteSubmit()
        {
            Submit();
        }

        bool CanSubmit()
        {
            // The permission flag is checked again here, so submit stays disabled even if Customer
            // is assigned through the public setter.
            return Customer != null && Customer.IsValidated && !HasDisableNewCustomerAuth;
        }

        void ExecuteClose()
        {
            Close();
        }
    }
}
