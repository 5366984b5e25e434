/*
 * A WPF edit screen for a single product. ProductEditViewModel fills two static option lists, each
 * with a placeholder first entry. SaveProductAsync fetches the product by ProductId on a
 * background task behind a progress dialog. SubmitCommand sends the edited Product back through
 * ProductApiClient. Success and failure travel through the Successed and SubmitSuccessed flags,
 * which the worker methods set in their finally blocks and the async methods read after awaiting.
 * The file also holds a bool/string converter, two bindable row types, a name/value option item,
 * and ValidatableViewModel, which checks ValidationAttributes through IDataErrorInfo and tracks
 * which properties are failing.
 */
using Localizer = StringTable;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MahApps.Metro.Controls.Dialogs;

namespace App.Customers
{
    /// <summary>
    /// Dialog view model that loads, edits and submits one product, identified by ProductId, and
    /// closes itself by clearing IsOpen.
    /// </summary>
    internal sealed class ProductEditViewModel : SettingsViewModelBase
    {
        private ProductRepository3 productRepository;
        private CategoryService categoryService;
        private EntityRepository supplierRepository;
        private ProductApiClient productApiClient;
        private long productId;
        private Product2 product;
        private RelayCommand closeCommand;
        private RelayCommand submitCommand;

        /// <summary>
        /// Nothing here sets Product, so CanSubmit reports false until SaveProductAsync or a caller
        /// assigns it. The commands are created before the permission check, so they exist even
        /// when the view model closes at once.
        /// </summary>
        public ProductEditViewModel(IDialogCoordinator dialogCoordinator, long productId)
            : base(dialogCoordinator)
        {
            ProductId = productId;
            productRepository = ProductRepository3.GetInstance();
            categoryService = CategoryService.GetInstance();
            supplierRepository = EntityRepository.GetInstance();
            productApiClient = ProductApiClient.Instance();
            SubmitCommand = new RelayCommand(OnSubmit, CanSubmit, false);
            CloseCommand = new RelayCommand(OnClose, false);
            // Without edit permission the user sees a warning and the dialog closes. The early
            // return also skips LoadOptions, so the shared option lists keep whatever they held
            // before.
            if (!HasEditProductAuth)
            {
                MessageBox.Show(Localizer.edr(-922822675), Localizer.edr(-922827666), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                Close();
                return;
            }
            LoadOptions();
        }

        /// <summary>
        /// These lists are static, so every instance binds to the same two collections. Each
        /// LoadOptions call clears and refills them for every open view that is bound to them.
        /// </summary>
        public static ObservableCollection<Category> Categories = new ObservableCollection<Category>();
        public static ObservableCollection<Supplier> Suppliers = new ObservableCollection<Supplier>();

        public long ProductId
        {
            get { return productId; }
            set
            {
                if (productId != value)
                {
                    productId = value;
                    this.RaisePropertyChanged(() => ProductId);
                }
            }
        }

        public Product2 Product
        {
            get { return product; }
            set
            {
                if (product != value)
                {
                    product = value;
                    this.RaisePropertyChanged(() => Product);
                }
            }
        }

        public RelayCommand CloseCommand
        {
            get { return closeCommand; }
            private set { closeCommand = value; }
        }

        public RelayCommand SubmitCommand
        {
            get { return submitCommand; }
            private set { submitCommand = value; }
        }

        private void LoadOptions()
        {
            // The placeholder uses EntityBase.ID_NONE and is added first. It sits at index 0 and
            // lets a binding show a "no category" choice that no real record carries.
            Category emptyCategory = new Category
            {
                Id = EntityBase.ID_NONE,
                Name = Localizer.edr(-922822770)
            };
            // The fetch happens before Clear. If GetAll throws, the old contents stay in place
            // instead of leaving an empty list.
            List<Category> categories = categoryService.GetAll();
            Categories.Clear();
            Categories.Add(emptyCategory);
            foreach (Category category in categories)
            {
                Categories.Add(category);
            }
            // This is the same placeholder-first pattern as for categories, using
            // EntityBase.ID_NONE.
            Supplier emptySupplier = new Supplier
            {
                Id = EntityBase.ID_NONE,
                Name = Localizer.edr(-922822745)
            };
            List<Supplier> suppliers = supplierRepository.GetAll();
            Suppliers.Clear();
            Suppliers.Add(emptySupplier);
            foreach (Supplier supplier in suppliers)
            {
                Suppliers.Add(supplier);
            }
        }

        /// <summary>
        /// Shows an indeterminate, non-animated progress dialog and runs LoadProduct as a task.
        /// After closing the dialog, it checks Successed. On failure it shows the returned message
        /// and closes the view model, so the editor never stays open without a product.
        /// </summary>
        public async void SaveProductAsync()
        {
            // The lambda captures this local and assigns it inside the task. It is only read after
            // the await, once the task has finished writing it.
            string message = string.Empty;
            ProgressDialogController controller = await base.dialogCoordinator.ShowProgressAsync(this, Localizer.edr(-922830655), message, false, new MetroDialogSettings
            {
                ColorScheme = MetroDialogColorScheme.Inverted,
                AnimateShow = false,
                AnimateHide = false
            });
            controller.SetIndeterminate();
            await Task.Factory.StartNew(() =>
            {
                message = LoadProduct(ProductId);
            });
            // The dialog is closed before any message box appears, so the two never overlap.
            await controller.CloseAsync();
            if (!Successed)
            {
                MessageBox.Show(Localizer.edr(-922830875) + message, Localizer.edr(-922830950), MessageBoxButton.OK, MessageBoxImage.Hand);
                Close();
            }
        }

        /// <summary>
        /// Fetches the product and maps the SDK model into Product, but only when the response
        /// reports success; otherwise Product keeps its previous value. The return value is the
        /// response's Msg, which SaveProductAsync appends to its error text.
        /// </summary>
        private string LoadProduct(long id)
        {
            Dortetia.Pos.App.Sdk.Response.Product.ProductGetResponse response = null;
            try
            {
                response = productApiClient.GetProduct(id);
                if (response.Successed)
                {
                    Product = SdkModelMapper.ConvertProduct(response.SdkProduct);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                response = new Dortetia.Pos.App.Sdk.Response.Product.ProductGetResponse
                {
                    Successed = false,
                    Msg = ex.Message
                };
            }
            finally
            {
                // Successed is set after both the success and the exception path. This is the flag
                // SaveProductAsync checks once the task completes.
                Successed = response.Successed;
            }
            return response.Msg;
        }

        /// <summary>
        /// Mirrors SaveProductAsync for the update call. On success it sets Successed to true and
        /// closes. On failure it only shows the message, so the dialog stays open with the edits
        /// intact for another try.
        /// </summary>
        private async void SubmitProduct()
        {
            string message = string.Empty;
            ProgressDialogController controller = await base.dialogCoordinator.ShowProgressAsync(this, Localizer.edr(-922830971), message, false, new MetroDialogSettings
            {
                ColorScheme = MetroDialogColorScheme.Inverted,
                AnimateShow = false,
                AnimateHide = false
            });
            controller.SetIndeterminate();
            await Task.Factory.StartNew(() =>
            {
                message = UpdateProduct();
            });
            await controller.CloseAsync();
            // SubmitSuccessed is written by UpdateProduct's finally block on the task, before the
            // await resumes here.
            if (SubmitSuccessed)
            {
                MessageBox.Show(Localizer.edr(-922830932), Localizer.edr(-922831011), MessageBoxButton.OK);
                Successed = true;
                Close();
            }
            else
            {
                MessageBox.Show(Localizer.edr(-922831032) + message, Localizer.edr(-922831011), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Sends the current cashier's Id with the edited Product. As in LoadProduct, an exception
        /// becomes a failed response whose Msg is the exception text, and SubmitSuccessed records
        /// the outcome.
        /// </summary>
        private string UpdateProduct()
        {
            Dortetia.Pos.App.Sdk.Response.Product.ProductUpdateResponse response = null;
            try
            {
                response = productApiClient.UpdateProduct(AppContext.Cashier.Id, Product);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                response = new Dortetia.Pos.App.Sdk.Response.Product.ProductUpdateResponse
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

        private void Close()
        {
            base.IsOpen = false;
        }

        private void OnSubmit()
        {
            SubmitProduct();
        }

        /// <summary>
        /// All three conditions must hold. For example, with a loaded Product whose IsValidated is
        /// false because a field failed its ValidationAttribute, the submit button stays disabled.
        /// The permission is checked again here as well as in the constructor.
        /// </summary>
        private bool CanSubmit()
        {
            return Product != null && Product.IsValidated && HasEditProductAuth;
        }

        private void OnClose()
        {
            Close();
        }
    }

    /// <summary>
    /// Maps false to one Localizer.edr string and true to another. The value must be a bool, since
    /// the unboxing cast throws for null or any other type.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(string))]
    internal sealed class BoolToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(bool)value)
            {
                return Localizer.edr(-923103230);
            }
            return Localizer.edr(-923103221);
        }

        /// <summary>
        /// Returns true only for an exact match with the string Convert produces for true. Any
        /// other string, including the one for false, converts back to false. A non-string value
        /// makes the cast throw.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (string)value == Localizer.edr(-923103221);
        }
    }

    /// <summary>
    /// A bindable line of a product request, linking a product, a quantity and a unit name to the
    /// request's Id.
    /// </summary>
    internal sealed class ProductRequestItem : EntityBase
    {
        private string productRequestUid;
        private long productRequestId;
        private Product2 product;
        private decimal quantity;
        private string unitName;

        /// <summary>
        /// Unlike the other properties, this setter raises no change notification, so bindings are
        /// not told when it changes.
        /// </summary>
        public string ProductRequestUid
        {
            get { return productRequestUid; }
            set { productRequestUid = value; }
        }

        public long ProductRequestId
        {
            get { return productRequestId; }
            set
            {
                if (productRequestId != value)
                {
                    productRequestId = value;
                    this.RaisePropertyChanged(() => ProductRequestId);
                }
            }
        }

        public Product2 Product
        {
            get { return product; }
            set
            {
                if (product != value)
                {
                    product = value;
                    this.RaisePropertyChanged(() => Product);
                }
            }
        }

        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                if (quantity != value)
                {
                    quantity = value;
                    this.RaisePropertyChanged(() => Quantity);
                }
            }
        }

        public string UnitName
        {
            get { return unitName; }
            set
            {
                if (unitName != value)
                {
                    unitName = value;
                    this.RaisePropertyChanged(() => UnitName);
                }
            }
        }
    }

    /// <summary>
    /// A bindable stock-taking row. It keeps DifferentStock equal to TakingStock minus
    /// BaseUnitStock whenever either of those two changes through its setter, and remembers the
    /// previously selected unit conversion.
    /// </summary>
    internal sealed class StockTakingItem : EntityBase
    {
        private string stockTakingUid;
        private long stockTakingId;
        private Product2 product;
        private ProductUnitConversion oldProductUnitExchange;
        private ProductUnitConversion productUnitExchange;
        private decimal differentStock;
        private int itemIndex;
        private long productId;
        private string productName;
        private string barcode;
        private long baseUnitId;
        private string baseUnitName;
        private decimal baseUnitStock;
        private long takingUnitId;
        private string takingUnitName;
        private decimal takingStock;
        private decimal baseUnitTakingStock;
        private decimal profitAndLossAmount;
        private string submitTime;
        private string cashierNumber;
        private bool isZeroSubmit;

        /// <summary>
        /// The list starts non-null and empty, so bindings and callers can add to it without
        /// assigning a collection first.
        /// </summary>
        private ObservableCollection<ProductUnitConversion> productUnitExchanges = new ObservableCollection<ProductUnitConversion>();

        public string StockTakingUid
        {
            get { return stockTakingUid; }
            set { stockTakingUid = value; }
        }

        public long StockTakingId
        {
            get { return stockTakingId; }
            set
            {
                if (stockTakingId != value)
                {
                    stockTakingId = value;
                    this.RaisePropertyChanged(() => StockTakingId);
                }
            }
        }

        public Product2 Product
        {
            get { return product; }
            set
            {
                if (product != value)
                {
                    product = value;
                    this.RaisePropertyChanged(() => Product);
                }
            }
        }

        public ProductUnitConversion OldProductUnitExchange
        {
            get { return oldProductUnitExchange; }
            private set { oldProductUnitExchange = value; }
        }

        /// <summary>
        /// Before replacing the selection, the previous one is saved in OldProductUnitExchange
        /// unless it was null or a placeholder with Id at or below ID_NONE. For example, moving
        /// from conversion Id 5 to Id 7 leaves Old at Id 5, while moving from the placeholder to Id
        /// 7 leaves Old null. Old changes raise no notification.
        /// </summary>
        public ProductUnitConversion ProductUnitExchange
        {
            get { return productUnitExchange; }
            set
            {
                if (productUnitExchange != value)
                {
                    OldProductUnitExchange = (productUnitExchange == null || productUnitExchange.Id <= ID_NONE) ? null : productUnitExchange;
                    productUnitExchange = value;
                    this.RaisePropertyChanged(() => ProductUnitExchange);
                }
            }
        }

        /// <summary>
        /// This value is derived by the BaseUnitStock and TakingStock setters, but it can also be
        /// set directly, which the next stock change then overwrites.
        /// </summary>
        public decimal DifferentStock
        {
            get { return differentStock; }
            set
            {
                if (differentStock != value)
                {
                    differentStock = value;
                    this.RaisePropertyChanged(() => DifferentStock);
                }
            }
        }

        public ObservableCollection<ProductUnitConversion> ProductUnitExchanges
        {
            get { return productUnitExchanges; }
            set
            {
                if (productUnitExchanges != value)
                {
                    productUnitExchanges = value;
                    this.RaisePropertyChanged(() => ProductUnitExchanges);
                }
            }
        }

        public int ItemIndex
        {
            get { return itemIndex; }
            set
            {
                if (itemIndex != value)
                {
                    itemIndex = value;
                    this.RaisePropertyChanged(() => ItemIndex);
                }
            }
        }

        public long ProductId
        {
            get { return productId; }
            set
            {
                if (productId != value)
                {
                    productId = value;
                    this.RaisePropertyChanged(() => ProductId);
                }
            }
        }

        public string ProductName
        {
            get { return productName; }
            set
            {
                if (productName != value)
                {
                    productName = value;
                    this.RaisePropertyChanged(() => ProductName);
                }
            }
        }

        public string Barcode
        {
            get { return barcode; }
            set
            {
                if (barcode != value)
                {
                    barcode = value;
                    this.RaisePropertyChanged(() => Barcode);
                }
            }
        }

        public long BaseUnitId
        {
            get { return baseUnitId; }
            set
            {
                if (baseUnitId != value)
                {
                    baseUnitId = value;
                    this.RaisePropertyChanged(() => BaseUnitId);
                }
            }
        }

        public string BaseUnitName
        {
            get { return baseUnitName; }
            set
            {
                if (baseUnitName != value)
                {
                    baseUnitName = value;
                    this.RaisePropertyChanged(() => BaseUnitName);
                }
            }
        }

        /// <summary>
        /// Recomputes the difference before announcing this property, so DifferentStock's
        /// notification fires first. For example, TakingStock 12 with BaseUnitStock 10 gives 2;
        /// setting BaseUnitStock to 15 gives -3.
        /// </summary>
        public decimal BaseUnitStock
        {
            get { return baseUnitStock; }
            set
            {
                if (baseUnitStock != value)
                {
                    baseUnitStock = value;
                    DifferentStock = TakingStock - BaseUnitStock;
                    this.RaisePropertyChanged(() => BaseUnitStock);
                }
            }
        }

        public long TakingUnitId
        {
            get { return takingUnitId; }
            set
            {
                if (takingUnitId != value)
                {
                    takingUnitId = value;
                    this.RaisePropertyChanged(() => TakingUnitId);
                }
            }
        }

        public string TakingUnitName
        {
            get { return takingUnitName; }
            set
            {
                if (takingUnitName != value)
                {
                    takingUnitName = value;
                    this.RaisePropertyChanged(() => TakingUnitName);
                }
            }
        }

        /// <summary>
        /// Uses the same recomputation as BaseUnitStock. With BaseUnitStock 10, changing
        /// TakingStock from 12 to 8 moves DifferentStock from 2 to -2.
        /// </summary>
        public decimal TakingStock
        {
            get { return takingStock; }
            set
            {
                if (takingStock != value)
                {
                    takingStock = value;
                    DifferentStock = TakingStock - BaseUnitStock;
                    this.RaisePropertyChanged(() => TakingStock);
                }
            }
        }

        /// <summary>
        /// This is a plain stored value with no notification. It is not recomputed from TakingStock
        /// or the unit conversion here.
        /// </summary>
        public decimal BaseUnitTakingStock
        {
            get { return baseUnitTakingStock; }
            set { baseUnitTakingStock = value; }
        }

        public decimal ProfitAndLossAmount
        {
            get { return profitAndLossAmount; }
            set
            {
                if (profitAndLossAmount != value)
                {
                    profitAndLossAmount = value;
                    this.RaisePropertyChanged(() => ProfitAndLossAmount);
                }
            }
        }

        public string SubmitTime
        {
            get { return submitTime; }
            set
            {
                if (submitTime != value)
                {
                    submitTime = value;
                    this.RaisePropertyChanged(() => SubmitTime);
                }
            }
        }

        public string CashierNumber
        {
            get { return cashierNumber; }
            set
            {
                if (cashierNumber != value)
                {
                    cashierNumber = value;
                    this.RaisePropertyChanged(() => CashierNumber);
                }
            }
        }

        /// <summary>
        /// This is a plain flag with no change notification.
        /// </summary>
        public bool IsZeroSubmit
        {
            get { return isZeroSubmit; }
            set { isZeroSubmit = value; }
        }
    }

    /// <summary>
    /// A bindable name/value pair. Through its base class it can take part in attribute validation.
    /// </summary>
    internal sealed class OptionItem : ValidatableViewModel
    {
        private string itemName;
        private string itemValue;

        /// <summary>
        /// Static and mutable, so every instance shares this one list. The first entry is
        /// string.Empty, which gives a blank choice ahead of the Localizer.edr entries.
        /// </summary>
        public static List<string> Options = new List<string>
        {
            string.Empty,
            Localizer.edr(-923107155),
            Localizer.edr(-923107238),
            Localizer.edr(-923107261),
            Localizer.edr(-923107256),
            Localizer.edr(-923107215),
            Localizer.edr(-923107202),
            Localizer.edr(-923107225),
            Localizer.edr(-923107220),
            Localizer.edr(-923107307),
            Localizer.edr(-923107326),
            Localizer.edr(-923107320),
            Localizer.edr(-923107274),
            Localizer.edr(-923176691),
            Localizer.edr(-923176642),
            Localizer.edr(-923176661),
            Localizer.edr(-923176236),
            Localizer.edr(-923176255),
            Localizer.edr(-923176206),
            Localizer.edr(-923176193),
            Localizer.edr(-923176216),
            Localizer.edr(-923176299),
            Localizer.edr(-923176314),
            Localizer.edr(-923176269),
            Localizer.edr(-923176260),
            Localizer.edr(-923176279),
            Localizer.edr(-923176358),
            Localizer.edr(-923176377),
            Localizer.edr(-923176336),
            Localizer.edr(-923176323),
            Localizer.edr(-923176338),
            Localizer.edr(-923176421),
            Localizer.edr(-923176444),
            Localizer.edr(-923176399),
            Localizer.edr(-923176414),
            Localizer.edr(-923176401),
            Localizer.edr(-923175976),
            Localizer.edr(-923175995),
            Localizer.edr(-923175946),
            Localizer.edr(-923175965),
            Localizer.edr(-923175956),
            Localizer.edr(-923176039),
            Localizer.edr(-923176054),
            Localizer.edr(-923176009),
            Localizer.edr(-923176032),
            Localizer.edr(-923176019),
            Localizer.edr(-923176098),
            Localizer.edr(-923176117),
            Localizer.edr(-923176076),
            Localizer.edr(-923176095),
            Localizer.edr(-923176172),
            Localizer.edr(-923176139),
            Localizer.edr(-923176155),
            Localizer.edr(-923173680),
            Localizer.edr(-923173666),
            Localizer.edr(-923173691),
            Localizer.edr(-923173648),
            Localizer.edr(-923173633),
            Localizer.edr(-923173653),
            Localizer.edr(-923173744),
            Localizer.edr(-923105281),
            Localizer.edr(-923103156),
            Localizer.edr(-923173729),
            Localizer.edr(-923173753),
            Localizer.edr(-923173745),
            Localizer.edr(-923173702)
        };

        private string GetName()
        {
            return itemName;
        }

        private void SetName(string name)
        {
            itemName = name;
        }

        /// <summary>
        /// The setter compares through GetName and raises PropertyChanged only on a real change, so
        /// assigning the same string twice notifies once.
        /// </summary>
        public string Name
        {
            get { return GetName(); }
            set
            {
                if (GetName() != value)
                {
                    SetName(value);
                    this.RaisePropertyChanged(() => Name);
                }
            }
        }

        public string Value
        {
            get { return itemValue; }
            set
            {
                if (itemValue != value)
                {
                    itemValue = value;
                    this.RaisePropertyChanged(() => Value);
                }
            }
        }
    }

    /// <summary>
    /// Gives WPF's IDataErrorInfo validation to derived view models by evaluating the
    /// ValidationAttributes declared on each queried property. A property counts toward IsValidated
    /// only after the indexer has been asked about it, so a property that is never queried cannot
    /// block validity.
    /// </summary>
    internal abstract class ValidatableViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Holds the message from the most recent indexer call, or null after a call where
        /// everything passed. Error returns this value.
        /// </summary>
        public string _error;
        /// <summary>
        /// Keys are the names of properties currently failing. The values are always string.Empty,
        /// because only the key set matters to IsValidated.
        /// </summary>
        protected Dictionary<string, string> validationErrors = new Dictionary<string, string>();

        /// <summary>
        /// True while no property is recorded as failing. For example, one failing Name makes it
        /// false until a later check of Name passes and clears the entry.
        /// </summary>
        public bool IsValidated
        {
            get
            {
                if (validationErrors != null && validationErrors.Count > 0)
                {
                    return false;
                }
                return true;
            }
        }

        protected void ClearError(string propertyName)
        {
            validationErrors.Remove(propertyName);
        }

        /// <summary>
        /// The ContainsKey guard makes repeated failures of the same property harmless;
        /// Dictionary.Add would throw on a duplicate key.
        /// </summary>
        protected void AddError(string propertyName)
        {
            if (!validationErrors.ContainsKey(propertyName))
            {
                validationErrors.Add(propertyName, string.Empty);
            }
        }

        public string Error
        {
            get { return _error; }
        }

        /// <summary>
        /// Looks up the property by name on the runtime type, reads its value and tests it against
        /// each ValidationAttribute in turn. The first failure records the property as failing and
        /// returns that attribute's ErrorMessage. If none fail, the entry is removed and null is
        /// returned.
        /// </summary>
        public virtual string this[string propertyName]
        {
            get
            {
                // The name must match a public property of the runtime type. Otherwise GetProperty
                // returns null and the next line throws.
                var propInfo = GetType().GetProperty(propertyName);
                var propVal = propInfo.GetValue(this, null);
                var attributes = propInfo.GetCustomAttributes(false);
                if (attributes != null && attributes.Length > 0)
                {
                    foreach (var attr in attributes)
                    {
                        if (attr is ValidationAttribute)
                        {
                            var validationAttribute = attr as ValidationAttribute;
                            // For example, a Required attribute on a property holding null fails
                            // here. If that attribute has no ErrorMessage set, the returned text
                            // is null, yet the property still counts as failing in IsValidated.
                            if (!validationAttribute.IsValid(propVal))
                            {
                                AddError(propInfo.Name);
                                _error = validationAttribute.ErrorMessage;
                                return _error;
                            }
                        }
                    }
                }
                // A pass clears any earlier failure for this property, so fixing a field
                // re-enables commands that depend on IsValidated.
                ClearError(propInfo.Name);
                _error = null;
                return _error;
            }
        }
    }
}
