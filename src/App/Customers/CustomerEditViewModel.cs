/*
 * Drives a dialog that edits one customer, picked by its number. The constructor builds the load,
 * submit and close commands, checks edit permission, and either closes at once or resets the
 * shared category list to the default entry. Loading runs on a worker task that fetches the
 * customer and then the categories, and hands the results to the UI thread; if either call fails,
 * an error is shown and the dialog closes. Submitting sends Customer to the service behind a
 * progress dialog, then closes on success or keeps the dialog open with the error. Successed and
 * SubmitSuccessed, inherited from the base class, carry each outcome back to the awaiting code.
 */
using GalaSoft.MvvmLight.CommandWpf;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.Windows;
using Dortetia.Pos.App.Sdk;
using Dortetia.Pos.App.Sdk.Entity;
using Dortetia.Pos.App.Sdk.Response.Customer;
using Dortetia.Pos.App.Sdk.Response.CustomerCategory;

namespace App.Customers
{
    internal sealed class CustomerEditViewModel : SettingsViewModelBase
    {
        #region 字段
        private CustomerClient _customerClient = null;
        private CustomerCategoryClient _categoryClient = null;
        private string _number;
        private Customer2 _customer;
        private RelayCommand _loadCommand;
        private RelayCommand _closeCommand;
        private RelayCommand _submitCommand;
        /// <summary>
        /// Static, so one list is shared by every instance of this view model; Initialize clears
        /// it, so opening a new editor drops entries a previous one added.
        /// </summary>
        public static ObservableCollection<CustomerCategory2> Categories = new ObservableCollection<CustomerCategory2>();
        #endregion

        #region 构造
        /// <summary>
        /// The commands are built before the permission check, so the bindings still find them even
        /// when the dialog closes at once.
        /// </summary>
        public CustomerEditViewModel(IDialogCoordinator dialogCoordinator, string number)
            : base(dialogCoordinator)
        {
            this.Number = number;
            _customerClient = CustomerClient.GetInstance();
            _categoryClient = CustomerCategoryClient.GetInstance();
            this.LoadCommand = new RelayCommand(Load);
            this.SubmitCommand = new RelayCommand(Submit, CanSubmit);
            this.CloseCommand = new RelayCommand(OnClose);

            //判断用户是否拥有权限
            if (!HasEditCustomerAuth)
            {
                MessageBox.Show(StringTable.edr(-922832583), StringTable.edr(-922832166), MessageBoxButton.OK, MessageBoxImage.Warning);
                // Returning here skips Initialize, so Categories keeps whatever a previous editor
                // left in it.
                CloseDialog();
                return;
            }

            //初始化
            Initialize();
        }
        #endregion

        #region 属性
        public string Number
        {
            get { return _number; }
            set
            {
                if (_number != value)
                {
                    _number = value;
                    RaisePropertyChanged(() => Number);
                }
            }
        }
        public Customer2 Customer
        {
            get { return _customer; }
            set
            {
                if (_customer != value)
                {
                    _customer = value;
                    RaisePropertyChanged(() => Customer);
                }
            }
        }

        public RelayCommand LoadCommand
        {
            get { return _loadCommand; }
            private set { _loadCommand = value; }
        }
        public RelayCommand CloseCommand
        {
            get { return _closeCommand; }
            private set { _closeCommand = value; }
        }
        public RelayCommand SubmitCommand
        {
            get { return _submitCommand; }
            private set { _submitCommand = value; }
        }
        #endregion

        #region 方法
        private void Initialize()
        {
            // Clearing is needed because the list is static and would otherwise keep categories
            // from an earlier editor.
            Categories.Clear();
            // Holds only the default category until loading adds the fetched ones.
            Categories.Add(CustomerCategory2.DefaultCustomerCategory);
        }
        /// <summary>
        /// async void, so exceptions here are not seen by the caller; message is filled by the
        /// worker through the closure and read only after the await returns.
        /// </summary>
        public async void RunLoadAsync()
        {
            string message = string.Empty;
            await Task.Factory.StartNew(() =>
            {
                message = LoadCustomer();
            });

            //如果没有获取会员信息 那么弹出提示框 退出
            if (!Successed)
            {
                MessageBox.Show(StringTable.edr(-922830875) + message, StringTable.edr(-922830950), MessageBoxButton.OK, MessageBoxImage.Error);
                CloseDialog();
            }
        }
        /// <summary>
        /// Makes two blocking calls in order and fetches categories only when the customer fetch
        /// succeeds. message always holds the latest Msg, so a failed category fetch reports the
        /// category response's text, and an exception replaces it with the exception message.
        /// </summary>
        private string LoadCustomer()
        {
            CustomerGetResponse response = null;
            CustomerCategoriesGetResponse responseCustomerCategories = null;
            string message;
            try
            {
                response = _customerClient.GetCustomer(this.Number);

                message = response.Msg;

                #region 获取结果
                if (response.Successed)
                {
                    //获取分类
                    responseCustomerCategories = _categoryClient.GetCustomerCategories();

                    message = responseCustomerCategories.Msg;

                    if (responseCustomerCategories.Successed)
                    {
                        var categories = CustomerMapper.ToCategoryList(responseCustomerCategories.SdkCustomerCategories);

                        //展现到界面
                        GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            // Appended after the default entry that Initialize put first.
                            categories.ForEach(Categories.Add);
                            var sdkCustomer = response.SdkCustomer;
                            Customer = new Customer2()
                            {
                                Id = sdkCustomer.Id,
                                Number = sdkCustomer.Number,
                                Password = sdkCustomer.Password,
                                Name = sdkCustomer.Name,
                                QQ = sdkCustomer.QQ,
                                CustomerCategory = categories.Find((category) =>
                                       {
                                           return category.Id == sdkCustomer.SdkCustomerCategory?.Id;
                                       }),
                                Tel = sdkCustomer.Tel,
                                Address = sdkCustomer.Address,
                                Birthday = sdkCustomer.Birthday,
                                Email = sdkCustomer.Email,
                                Discount = sdkCustomer.Discount,
                                Point = sdkCustomer.Point,
                                ExpireDate = sdkCustomer.ExpireDate,
                                IsCredit = sdkCustomer.Credit == 1,
                                JoinDate = sdkCustomer.JoinDate,
                                Money = sdkCustomer.Money,
                                Remarks = sdkCustomer.Remarks,
                            };
                        });
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                logger.Error(ex);

                message = ex.Message;
            }
            finally
            {
                // Running in finally means Successed is set even after an exception; it is true
                // only when both responses exist and both succeeded.
                Successed = response != null && response.Successed
                    && responseCustomerCategories != null && responseCustomerCategories.Successed;
            }
            return message;
        }
        private async void RunSubmitAsync()
        {
            string message = string.Empty;
            //提示开始修改
            var Controller = await dialogCoordinator.ShowProgressAsync(this, StringTable.edr(-922830971), message, false, new MahApps.Metro.Controls.Dialogs.MetroDialogSettings()
            {
                ColorScheme = MetroDialogColorScheme.Inverted,
                AnimateShow = false,
                AnimateHide = false,
            });
            // No progress value is reported, so the bar shows an indeterminate state.
            Controller.SetIndeterminate();
            await Task.Factory.StartNew(() =>
            {
                //提交
                message = SubmitCustomer();
            });

            //关闭等待提示
            await Controller.CloseAsync();

            //提交是否成功
            if (SubmitSuccessed)
            {
                //成功后弹出提示 关闭左侧
                MessageBox.Show(StringTable.edr(-922830932), StringTable.edr(-922831011), MessageBoxButton.OK);
                // Marks the dialog's overall result as successful before closing it.
                this.Successed = true;

                CloseDialog();
            }
            else
            {
                // On failure the dialog stays open, so the user can correct the fields and submit
                // again.
                MessageBox.Show(StringTable.edr(-922831032) + message, StringTable.edr(-922831011), MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }
        /// <summary>
        /// Blocking update call run on the worker task; any exception becomes a failed response
        /// that carries the exception message, so RunSubmitAsync handles both failure kinds the
        /// same way.
        /// </summary>
        private string SubmitCustomer()
        {
            CustomerUpdateResponse response = null;
            try
            {
                response = _customerClient.UpdateCustomer(Customer);
            }
            catch (Exception ex)
            {
                logger.Error(ex);

                response = new CustomerUpdateResponse() { Successed = false, Msg = ex.Message };
            }
            finally
            {
                //是否已经提交成功
                SubmitSuccessed = response.Successed;
            }
            return response.Msg;
        }
        private void CloseDialog()
        {
            // Closing means setting IsOpen to false; the view bound to it reacts to the change.
            this.IsOpen = false;
        }
        private void Load()
        {
            RunLoadAsync();
        }
        private void Submit()
        {
            RunSubmitAsync();
        }
        /// <summary>
        /// Submission needs a loaded customer that passes validation and the edit permission;
        /// before loading finishes, Customer is null, so the command stays disabled.
        /// </summary>
        private bool CanSubmit() { return Customer != null && Customer.IsValidated && HasEditCustomerAuth; }
        private void OnClose()
        {
            CloseDialog();
        }
        #endregion
    }
}
