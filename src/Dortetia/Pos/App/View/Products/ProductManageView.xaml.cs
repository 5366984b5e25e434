/*
 * Code-behind for a full-screen product management window over a ProductStockViewModel. The
 * category tree puts its selected node into a detail area. A double-click on the product grid
 * starts editing through the view model's EditCommand, and a right-click attaches a shared menu
 * bound to the print and sync commands to the selected row. The edit dialog arrives over the
 * MvvmLight default messenger: a message carrying a ProductEditViewModel opens ProductEditView as
 * a dialog owned by this window. A check box handler selects or clears every product in the grid,
 * and the window closes when the view model reports IsOpen false.
 */
using System;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Windows.Media.Animation;
using App.Customers;

namespace Dortetia.Pos.App.View.Products
{
    /// <summary>
    /// ProductManageView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductManageView : MetroWindow
    {
        private ProductStockViewModel _dataContext;
        /// <summary>
        /// A single menu instance, built in InitContextMenu and handed to whichever row is selected
        /// when the right button goes down.
        /// </summary>
        private ContextMenu cmenu;
        internal ProductManageView(ProductStockViewModel vm = null)
        {
            InitializeComponent();
            #region --Window fix --
            this.Loaded += Window_Loaded;
            this.Unloaded += Window_Unloaded;
            this.IsEnabledChanged += Window_IsEnabledChanged;
            #endregion
            this.categoryTree.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(tv_SelectedItemChanged);
            this.productGrid.MouseDoubleClick += new MouseButtonEventHandler(dgProduct_MouseDoubleClick);
            this.productGrid.PreviewMouseRightButtonDown += new MouseButtonEventHandler(dgProduct_PreviewMouseRightButtonDown);
            Messenger.Default.Register<NotificationMessage<object>>(this, m => Notification(m), false);
            this._dataContext = vm == null ? new ProductStockViewModel(DialogCoordinator.Instance) : vm;
            DataContext = this._dataContext;
            // Column index 4 is shown only to users with the price/profit permission; this line
            // and InitContextMenu both read the view model, so they must run after the assignment
            // above.
            this.productGrid.Columns[4].Visibility= this._dataContext.HasShowPriceProfitAuth?Visibility.Visible:Visibility.Collapsed;
            this.InitContextMenu();
            ToggleButtonFullScreen();


        }

        #region -- Window Fix --
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Keyboard focus starts in the search box, so the user can type a query straight away.
            searchTextBox.Focus();


        }
        void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        void Window_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!_dataContext.IsOpen)
            {
                DialogResult = _dataContext.Successed;
                this.Close();
            }
        }

        /// <summary>
        /// 打开全屏
        /// </summary>
        void ToggleButtonFullScreen()
        {
            // Both branches maximize without window chrome; FullScreen only decides whether the
            // taskbar is covered too.
            if (AppSession.GetInstance().FullScreen)
            {
                this.IgnoreTaskbarOnMaximize = true;
                this.WindowState = System.Windows.WindowState.Maximized;
                this.UseNoneWindowStyle = true;
            }
            else
            {
                this.IgnoreTaskbarOnMaximize = false;
                this.WindowState = System.Windows.WindowState.Maximized;
                this.UseNoneWindowStyle = true;
            }
        }

        void tv_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The tree's new selection is placed in the detail area as it is, so how it displays
            // depends on the templates available for its type.
            this.detailContent.Content = e.NewValue;


        }


        void dgProduct_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The handler acts on the selected row rather than on the exact click point; with
            // SelectedIndex -1 (no selection) the double-click does nothing.
            if (this.productGrid.SelectedIndex == -1)
            {
                return;
            }
            // ContainerFromIndex returns null for a row not yet generated (virtualised off
            // screen), in which case there is no product to edit.
            var dgRow = this.productGrid.ItemContainerGenerator.ContainerFromIndex(this.productGrid.SelectedIndex) as DataGridRow;
            var product = dgRow?.Item as Product2;
            if (product != null)
            {
                this._dataContext.EditCommand.Execute(product.Id);
            }
        }
        void dgProduct_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.productGrid.SelectedIndex == -1)
            {
                return;
            }
            // Looks up the container of the selected row; if that row has no generated container
            // the result is null and no menu is attached.
            var dgRow = this.productGrid.ItemContainerGenerator.ContainerFromIndex(this.productGrid.SelectedIndex) as DataGridRow;
            if (dgRow != null)
            {
                dgRow.ContextMenu = this.cmenu;
            }

        }
        private void InitContextMenu()
        {
            this.cmenu = new ContextMenu();
            MenuItem item = new MenuItem();
            item.Header = "打印标签";
            // The menu items set no CommandParameter, so the print and sync commands are executed
            // with a null parameter.
            item.Command = this._dataContext.PrintCommand;
            this.cmenu.Items.Add(item);
            item = new MenuItem();
            item.Header = "商品同步";
            item.Command = this._dataContext.SyncCommand;
            this.cmenu.Items.Add(item);
        }

        void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var check = sender as CheckBox;
            foreach (var item in this.productGrid.Items)
            {
                var product = item as Product2;
                // An indeterminate check box (IsChecked null) counts as unchecked, so every
                // product in the grid's Items is cleared, including rows that are not on screen.
                product.IsSelected = (check.IsChecked.HasValue && check.IsChecked.Value) ? true : false;
            }
        }

        void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        #endregion

        private void Notification(NotificationMessage<object> message)
        {
            if (message.Notification == null)
            {
                return;
            }
            if (message.Notification.Equals(ProductStockViewModel.MessageToken))
            {
                // NotificationMessage<T> derives from GenericMessage<T>, so this cast reaches the
                // payload the view model sent.
                var productEditView = ((GenericMessage<object>)message).Content as ProductEditViewModel;
                // The edit window opens only if the received view model already reports IsOpen;
                // ShowDialog blocks here until that window closes.
                if (productEditView.IsOpen)
                {
                    var view = new ProductEditView(productEditView);
                    view.Owner = this;
                    view.ShowDialog();
                }
            }
        }


    }
}
