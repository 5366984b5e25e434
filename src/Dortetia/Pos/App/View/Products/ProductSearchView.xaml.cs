/*
 * Code-behind for a product search window over a ProductSearchViewModel, which is either supplied
 * or created with the MahApps dialog coordinator. The DispayField argument decides which price
 * column of the result grid is shown. The keyword box gets focus on load, and Up/Down handled at
 * window level move the grid's selection while focus stays in that box. The window closes when the
 * view model reports IsOpen false and returns Successed as the dialog result.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Windows.Input;

namespace Dortetia.Pos.App.View.Products
{
    /// <summary>
    /// ProductSearchView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductSearchView : MetroWindow
    {
        private ProductSearchViewModel _dataContext;

        /// <summary>
        /// Passed to the constructor; only SellPrice and BuyPrice make any column visible.
        /// </summary>
        public enum DispayField
        {
            SellPrice,
            SellPrice2,
            BuyPrice,
            AllNo
        }
        internal ProductSearchView(ProductSearchViewModel vm = null, DispayField dField = DispayField.BuyPrice)
        {
            InitializeComponent();
            #region --Window fix --
            this.Loaded += Window_Loaded;
            this.Unloaded += Window_Unloaded;
            this.IsEnabledChanged += Window_IsEnabledChanged;
            this.PreviewKeyDown += Window_PreviewKeyDown;
            #endregion
            this.resultGrid.PreviewKeyDown += new KeyEventHandler(dgProduct_PreviewKeyDown);
            Messenger.Default.Register<NotificationMessage<object>>(this, m => Notification(m), false);
            this._dataContext = vm == null ? new ProductSearchViewModel(DialogCoordinator.Instance) : vm;
            DataContext = this._dataContext;
            // Example: with the default BuyPrice and HasShowPriceProfitAuth false, columns 4 and 5
            // are both collapsed; with SellPrice, column 4 shows and column 5 stays hidden;
            // SellPrice2 or AllNo hide both.
            this.resultGrid.Columns[4].Visibility = dField == DispayField.SellPrice ? Visibility.Visible : Visibility.Collapsed;
            this.resultGrid.Columns[5].Visibility = dField == DispayField.BuyPrice && this._dataContext.HasShowPriceProfitAuth ? Visibility.Visible : Visibility.Collapsed;
        }

        #region -- Window Fix --
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.keywordTextBox.Focus();
            // Moves the caret to the end of any text already in the box, so further typing is
            // appended rather than inserted at the start.
            this.keywordTextBox.SelectionStart = this.keywordTextBox.Text.Length;


        }
        void Window_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any IsEnabled change is the cue to check the view model; once IsOpen is false the
            // window returns Successed and closes.
            if (!_dataContext.IsOpen)
            {
                DialogResult = _dataContext.Successed;
                this.Close();
            }
        }

        void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }



        void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Both arrow branches mark the key handled even when the selection cannot move, so Up
            // and Down never reach the focused keyword box.
            if (e.Key == Key.Up)
            {
                // At index 0, or with nothing selected (-1), Up leaves the selection as it is.
                if (this.resultGrid.SelectedIndex > 0)
                {
                    this.resultGrid.SelectedIndex--;
                    this.resultGrid.ScrollIntoView(this.resultGrid.SelectedItem);
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                // With no selection (-1) and at least one row, Down selects row 0; on an empty
                // grid Count - 1 is -1, so nothing changes; on the last row it stops.
                if (this.resultGrid.SelectedIndex < this.resultGrid.Items.Count - 1)
                {
                    this.resultGrid.SelectedIndex++;
                    this.resultGrid.ScrollIntoView(this.resultGrid.SelectedItem);
                }
                e.Handled = true;
            }

        }

        void dgProduct_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return || e.Key == System.Windows.Input.Key.Return)
            {
                e.Handled = false;
            }
        }

        void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging this panel with the left button moves the window.
            this.DragMove();
        }
        #endregion
        private void Notification(NotificationMessage<object> message)
        {
            if (message.Notification == null)
            {
                return;
            }
        }


    }
}
