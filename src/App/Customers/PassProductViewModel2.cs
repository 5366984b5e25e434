/*
 * Drives a purchase screen where a customer ticks pass products and pays for them with one payment
 * method. The constructor loads payment types and then enabled products into two static
 * collections. It subscribes to the product collection so that every added item's PropertyChanged
 * is hooked, and any collection or item change recomputes TotalPrice and TotalDescription from the
 * checked products. Submitting builds one purchase item per checked product and calls the buy
 * service on a background task behind a progress dialog. On success it saves the returned passes
 * and sales to the local store and closes the view, which unhooks every handler from the shared
 * collection.
 */
using Newtonsoft.Json;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ToastNotifications.Messages;

namespace App.Customers
{
    /// <summary>
    /// 计费次充
    /// </summary>
    internal sealed class PassProductViewModel2 : SettingsViewModelBase
    {
        /// <summary>
        /// Static, so one list is shared by every instance; the constructor subscribes to it and
        /// CloseView unsubscribes again.
        /// </summary>
        public static ObservableCollection<PromotionRule> products = new ObservableCollection<PromotionRule>();
        /// <summary>
        /// Also static and shared; each instance's LoadPayMethods clears and refills it.
        /// </summary>
        public static ObservableCollection<PaymentType> payMethods = new ObservableCollection<PaymentType>();
        private CashBackService cashBackService;
        private PromotionService2 promotionService;
        private RecordService3 expiryRuleService;
        private HistoryRepository historyRepository;
        private PassProductService passProductService;
        private EntryStore entryStore;
        private ProductDataService productDataService;
        /// <summary>
        /// Starts as the "none" guide rather than null, so BuildItems can read Guider.Id when no
        /// guide is chosen.
        /// </summary>
        private Guide guider = Guide.GetNone();
        private string keyword;
        private Customer2 customer;
        private PromotionRule selectedItem;
        private PaymentType payMethod;
        private bool isPrint = true;
        private decimal totalPrice;
        private string totalDescription;
        private GalaSoft.MvvmLight.Command.RelayCommand searchCommand;
        private GalaSoft.MvvmLight.Command.RelayCommand closeCommand;
        private GalaSoft.MvvmLight.Command.RelayCommand submitCommand;
        /// <summary>
        /// 筛选条件
        /// </summary>
        public string Keyword
        {
            get => this.keyword;
            set
            {
                if (this.keyword != value)
                {
                    this.keyword = value;
                    this.RaisePropertyChanged(() => this.Keyword);
                }
            }
        }
        /// <summary>
        /// 客户
        /// </summary>
        public Customer2 Customer
        {
            get => this.customer;
            set
            {
                if (this.customer != value)
                {
                    this.customer = value;
                    this.RaisePropertyChanged(() => this.Customer);
                }
            }
        }
        /// <summary>
        /// 选择项
        /// </summary>
        public PromotionRule SelectedItem
        {
            get => this.selectedItem;
            set
            {
                if (this.selectedItem != value)
                {
                    this.selectedItem = value;
                    this.RaisePropertyChanged(() => this.SelectedItem);
                }
            }
        }
        /// <summary>
        /// 导购员
        /// </summary>
        public Guide Guider
        {
            get => this.guider;
            set
            {
                if (this.guider != value)
                {
                    this.guider = value;
                    this.RaisePropertyChanged(() => this.Guider);
                }
            }
        }
        /// <summary>
        /// 支付方式
        /// </summary>
        public PaymentType PayMethod
        {
            get => this.payMethod;
            set
            {
                if (this.payMethod != value)
                {
                    this.payMethod = value;
                    this.RaisePropertyChanged(() => this.PayMethod);
                }
            }
        }
        /// <summary>
        /// 是否打印
        /// </summary>
        public bool IsPrint
        {
            get => this.isPrint;
            set
            {
                if (this.isPrint != value)
                {
                    this.isPrint = value;
                    this.RaisePropertyChanged(() => this.IsPrint);
                }
            }
        }
        /// <summary>
        /// 合计费用
        /// </summary>
        public decimal TotalPrice
        {
            get => this.totalPrice;
            set
            {
                if (this.totalPrice != value)
                {
                    this.totalPrice = value;
                    this.RaisePropertyChanged(() => this.TotalPrice);
                }
            }
        }
        /// <summary>
        /// 合计描述
        /// </summary>
        public string TotalDescription
        {
            get => this.totalDescription;
            set
            {
                if (this.totalDescription != value)
                {
                    this.totalDescription = value;
                    this.RaisePropertyChanged(() => this.TotalDescription);
                }
            }
        }
        /// <summary>
        /// 搜索命令
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand SearchCommand
        {
            get => this.searchCommand;
            private set => this.searchCommand = value;
        }
        /// <summary>
        /// 关闭命令
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand CloseCommand
        {
            get => this.closeCommand;
            private set => this.closeCommand = value;
        }
        /// <summary>
        /// 提交命令
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand SubmitCommand
        {
            get => this.submitCommand;
            private set => this.submitCommand = value;
        }
        /// <summary>
        /// Order matters: the CollectionChanged subscription must exist before LoadPayMethods fills
        /// products, or the loaded items would never get their PropertyChanged hooked and ticking
        /// them would not update the totals.
        /// </summary>
        public PassProductViewModel2(IDialogCoordinator e, Customer2 n) : base(e)
        {
            this.cashBackService = CashBackService.GetInstance();
            this.expiryRuleService = RecordService3.GetInstance();
            this.historyRepository = HistoryRepository.GetInstance();
            this.passProductService = PassProductService.GetInstance();
            this.promotionService = PromotionService2.GetInstance();
            this.entryStore = EntryStore.GetInstance();
            this.productDataService = ProductDataService.GetInstance();
            this.SearchCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() => this.Search(), false);
            this.CloseCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() => this.Close(), false);
            this.SubmitCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() => this.SubmitAsync(), false);
            products.CollectionChanged += this.OnItemsChanged;
            Customer = n;
            this.LoadPayMethods();
        }
        private void LoadPayMethods()
        {
            // Clearing first keeps the shared list from collecting duplicates when another
            // instance is created.
            payMethods.Clear();
            this.promotionService.GetAll().ForEach(delegate (PaymentType w)
            {
                payMethods.Add(w);
            });
            // The type with Code 1 becomes the initial selection; if none matches, PayMethod is
            // null.
            this.PayMethod = payMethods.FirstOrDefault(m => m.Code == 1);
            // Products are loaded here, so a single constructor call fills both lists.
            this.LoadProducts();
        }
        private void LoadProducts()
        {
            // Clear raises a collection change, so UpdateTotal runs and resets the totals to 0 and
            // an empty description before the search results are added.
            products.Clear();
            // Uses the current Keyword; on first load it is still unset because nothing has
            // assigned it yet.
            this.cashBackService.SearchEnabled(this.Keyword).ForEach(delegate (PromotionRule w)
            {
                products.Add(w);
            });
        }
        /// <summary>
        /// 集合元素发生改变的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // OldItems is filled on remove and replace; detaching there stops removed products
            // from affecting the totals.
            if (e.OldItems != null)
            {
                foreach (INotifyPropertyChanged item in e.OldItems)
                {
                    //取消订阅
                    item.PropertyChanged -= this.OnItemPropertyChanged;
                }
            }
            if (e.NewItems != null)
            {
                // The foreach cast requires each PromotionRule to implement
                // INotifyPropertyChanged; otherwise it throws InvalidCastException.
                foreach (INotifyPropertyChanged item in e.NewItems)
                {
                    //订阅
                    item.PropertyChanged += this.OnItemPropertyChanged;
                }
            }
            // Recomputing after every add, remove or reset keeps the totals in step with the list.
            this.UpdateTotal();
        }
        /// <summary>
        /// 集合中某个元素的属性发生改变的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on any product recomputes the totals, not only a change to
            // IsChecked.
            this.UpdateTotal();
        }
        /// <summary>
        /// 当子项发生改变时调用，计算合计值及描述
        /// </summary>
        private void UpdateTotal()
        {
            // Example: with checked products priced 100 and 50 described "A" and "B", TotalPrice
            // is 150 and TotalDescription is "A+B". With nothing checked the results are 0 and an
            // empty string.
            TotalPrice = products.ToList().Where(w => w.IsChecked).
                Sum(w => w.Price);
            TotalDescription = string.Join("+", products.ToList().
                Where(w => w.IsChecked).Select(s => s.Description));
        }
        /// <summary>
        /// 关闭页面
        /// </summary>
        private void CloseView()
        {
            // The product list is static, so its event would otherwise keep referencing this
            // instance and go on updating a closed view's totals.
            IsOpen = false;

            products.CollectionChanged -= this.OnItemsChanged;
            foreach (INotifyPropertyChanged item in products)
            {
                item.PropertyChanged -= this.OnItemPropertyChanged;
            }
        }
        /// <summary>
        /// 产生课程包购买数据
        /// </summary>
        /// <returns></returns>
        private List<PassProductItem> BuildItems()
        {
            // Returns an empty list when nothing is checked, which SubmitAsync treats as "nothing
            // selected".
            var r = new List<PassProductItem>();
            products.ToList().Where(l => l.IsChecked).ToList().ForEach(e =>
            {
                // Each item's PayAmount is the whole TotalPrice, not its own product's price. With
                // checked items at 100 and 50, both items carry 150.
                r.Add(new PassProductItem()
                {
                    PassProduct = e,
                    ChargeUserId = Guider.Id,
                    CustomerId = Customer.Id,
                    CashierId = AppContext.Cashier.Id,
                    PayAmount = Convert.ToDecimal(TotalPrice),
                    PayMethod = PayMethod.Name,
                    PayMethodCode = PayMethod.Code,
                });
            });
            return r;
        }
        /// <summary>
        /// 提交命令
        /// </summary>
        private async void SubmitAsync()
        {
            // Runs as an async void command handler. The empty-selection check comes before any
            // dialog is shown.
            var see = this.BuildItems();
            if (see.Count <= 0)
            {
                this.notifier.ShowWarning("请选择需要购买的项目！");
                return;
            }
            string msg = string.Empty;
            // The progress dialog cannot be cancelled (the false argument) and has no show or hide
            // animation.
            ProgressDialogController otepc = await this.dialogCoordinator.ShowProgressAsync(this, "购买", msg, false,
            new MetroDialogSettings()
            {
                ColorScheme = MetroDialogColorScheme.Inverted,
                AnimateShow = false,
                AnimateHide = false,
            });
            otepc.SetIndeterminate();
            // DoSubmit runs on a thread-pool task so the UI thread stays free. msg is captured by
            // the closure, written on the worker, and read here after the await.
            var task = new Task(() =>
            {
                msg = this.DoSubmit(see);
            });
            task.Start();
            await task;
            await otepc.CloseAsync();
            // SubmitSuccessed is written in DoSubmit's finally block, so it is already set by the
            // time the task's await completes.
            if (this.SubmitSuccessed)
            {
                this.notifier.ShowSuccess("提交成功!");
                this.Successed = true;
                // The view closes only on success; after a failure it stays open with the
                // selections kept, so the user can retry.
                this.CloseView();
            }
            else
            {
                this.notifier.ShowError("提交失败，原因:" + msg);
            }
        }
        /// <summary>
        /// 执行提交
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private string DoSubmit(List<PassProductItem> e)
        {
            // Gives r a value before the try, so the finally block and the return never see null.
            var r = new Dortetia.Pos.App.Sdk.Response.PassProduct.PassProductBuyResponse();
            try
            {
                r = this.passProductService.BuyPassProduct(e);
                // The local store is updated only when the server reports success, using mapped
                // lists of the returned passes and pass sales.
                if (r.Successed)
                {
                    var data2 = SdkMapper.ToCustomerPassProductList(r.GetPassProducts());
                    var with = SdkMapper.ToCustomerPassProductList(r.GetPassProductSales());
                    this.entryStore.SaveWithChanges(data2, with);
                }
            }
            catch (Exception arg)
            {
                // Any exception becomes a failed response carrying the exception message, so
                // SubmitAsync shows an error instead of crashing.
                logger.Error(arg);
                r = new Dortetia.Pos.App.Sdk.Response.PassProduct.PassProductBuyResponse()
                {
                    Successed = false,
                    Msg = arg.Message
                };
            }
            finally
            {
                // The finally block records the outcome on both the success and the exception
                // paths.
                this.SubmitSuccessed = r.Successed;
            }
            // Msg is returned in both cases, but SubmitAsync only shows it on failure.
            return r.Msg;
        }
        private void Search()
        {
            // Reloads with whatever Keyword is bound at this moment; selections on the old items
            // are lost because the list is rebuilt.
            this.LoadProducts();
        }
        private void Close()
        {
            // Closes without setting Successed, unlike a successful submit.
            this.CloseView();
        }
    }
}
