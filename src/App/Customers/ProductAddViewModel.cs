/*
 * Backs a dialog for creating a product and sending it to the server. The constructor stops and
 * closes when edit-product permission is missing. Otherwise it fills the shared category and
 * supplier lists, each headed by a placeholder, and starts a blank enabled product. Submitting
 * shows an indeterminate progress dialog and calls the product API on a worker task. It then
 * reports success and closes, or shows the failure message and stays open.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Dortetia.Pos.App.Sdk.Response.Product;

namespace App.Customers
{
    internal sealed class ProductAddViewModel : SettingsViewModelBase
    {
        public ProductAddViewModel(IDialogCoordinator instance) : base(instance)
        {
            this.productRepository = ProductRepository3.GetInstance();
            this.categoryService = CategoryService.GetInstance();
            this.supplierRepository = EntityRepository.GetInstance();
            this.productApiClient = ProductApiClient.Instance();
            this.SubmitCommand = new RelayCommand(new Action(this.OnSubmit), new Func<bool>(this.CanSubmit), false);
            this.CloseCommand = new RelayCommand(new Action(this.OnClose), false);
            // Without permission the dialog closes and LoadData never runs, so Product stays null
            // and CanSubmit returns false.
            bool flag = !base.HasEditProductAuth;
            if (flag)
            {
                System.Windows.MessageBox.Show("权限验证非法,禁止操作!", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                this.Close();
            }
            else
            {
                this.LoadData();
            }
        }

        private void LoadData()
        {
            // Placeholder entries use ID_NONE and are preselected on the new product, so nothing
            // real is chosen by default.
            Category category = new Category
            {
                Id = EntityBase.ID_NONE,
                Name = "[选择分类]"
            };
            List<Category> list = this.categoryService.GetAll();
            // Categories and Suppliers are static, so each construction clears and refills the
            // lists that every instance shares.
            Categories.Clear();
            Categories.Add(category);
            foreach (Category item in list)
            {
                Categories.Add(item);
            }
            Supplier supplier = new Supplier
            {
                Id = EntityBase.ID_NONE,
                Name = "[选择供应商]"
            };
            List<Supplier> list2 = this.supplierRepository.GetAll();
            Suppliers.Clear();
            Suppliers.Add(supplier);
            foreach (Supplier item2 in list2)
            {
                Suppliers.Add(item2);
            }
            this.Product = new Product2
            {
                Category = category,
                Supplier = supplier,
                Enable = EntityBase.ENABLE_ENABLED,
                IsCustomerDiscount = true
            };
        }

        /// <summary>
        /// This is async void, so control returns to the command at the first await, and the caller
        /// cannot observe an exception that escapes it.
        /// </summary>
        private async void SubmitAsync()
        {
            string closeMsg = string.Empty;
            ProgressDialogController progressDialogController = await this.dialogCoordinator.ShowProgressAsync(this, "提示", closeMsg, false, new MetroDialogSettings
            {
                ColorScheme = MetroDialogColorScheme.Inverted,
                AnimateShow = false,
                AnimateHide = false
            });
            progressDialogController.SetIndeterminate();
            // The delegate captures closeMsg, writes it on the worker thread, and the value is
            // read below only after the task is awaited.
            System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(delegate ()
            {
                closeMsg = this.SubmitProduct();
            });
            task.Start();
            await task;
            await progressDialogController.CloseAsync();
            // Read after the await, once SubmitProduct's finally block has copied the response's
            // success flag.
            bool submitSuccessed = this.SubmitSuccessed;
            if (submitSuccessed)
            {
                System.Windows.MessageBox.Show("提交成功", "提示", MessageBoxButton.OK);
                this.Successed = true;
                this.Close();
            }
            else
            {
                System.Windows.MessageBox.Show("提交失败，原因：" + closeMsg, "提示", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private string SubmitProduct()
        {
            ProductAddResponse productAddResponse = null;
            // An exception from the API call becomes a failed response carrying the exception
            // message, so it reaches the user as a failure reason instead of escaping the worker
            // task.
            try
            {
                // Sends the current cashier's id along with the product being edited in this
                // dialog.
                productAddResponse = this.productApiClient.AddProduct(AppContext.Cashier.Id, this.Product);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex);
                productAddResponse = new ProductAddResponse
                {
                    Successed = false,
                    Msg = ex.Message
                };
            }
            finally
            {
                // Runs whether or not the call threw, so SubmitSuccessed reflects the real
                // response or the substituted one.
                this.SubmitSuccessed = productAddResponse.Successed;
            }
            return productAddResponse.Msg;
        }

        private void Close()
        {
            base.IsOpen = false;
        }

        private void OnSubmit()
        {
            this.SubmitAsync();
        }

        private bool CanSubmit()
        {
            // Permission is rechecked each time the command's state is queried, not only in the
            // constructor.
            return this.Product != null && this.Product.IsValidated && base.HasEditProductAuth;
        }

        private void OnClose()
        {
            this.Close();
        }

        public Product2 Product
        {
            get
            {
                return this.product;
            }
            set
            {
                bool flag = this.product != value;
                if (flag)
                {
                    this.product = value;
                    base.RaisePropertyChanged<Product2>(() => this.Product);
                }
            }
        }

        public RelayCommand CloseCommand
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

        public RelayCommand SubmitCommand
        {
            get
            {
                return this.submitCommand;
            }
            private set
            {
                this.submitCommand = value;
            }
        }

        private ProductRepository3 productRepository;

        private CategoryService categoryService;

        private EntityRepository supplierRepository;

        private ProductApiClient productApiClient;

        private Product2 product;

        private RelayCommand closeCommand;

        private RelayCommand submitCommand;

        public static ObservableCollection<Category> Categories = new ObservableCollection<Category>();

        public static ObservableCollection<Supplier> Suppliers = new ObservableCollection<Supplier>();
    }
}
