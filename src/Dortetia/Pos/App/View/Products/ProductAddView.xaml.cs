/*
 * Code-behind for a product entry window backed by a ProductAddViewModel, which is either supplied
 * or created with the MahApps dialog coordinator. It focuses the name box on load and lets the
 * window be dragged by a panel. When a text box or password box raises the mouse-down handler, its
 * whole content is selected. The window closes once the view model reports IsOpen false and passes
 * Successed back as the dialog result. It stays registered on the MvvmLight default messenger
 * until it is unloaded.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Windows.Input;
using App.Customers;

namespace Dortetia.Pos.App.View.Products
{
    /// <summary>
    /// ProductAddView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductAddView : MetroWindow
    {
        private ProductAddViewModel _dataContext;
        internal ProductAddView(ProductAddViewModel vm = null)
        {
            InitializeComponent();
            #region --Window fix --
            this.Loaded += Window_Loaded;
            this.Unloaded += Window_Unloaded;
            this.IsEnabledChanged += Window_IsEnabledChanged;
            #endregion
            Messenger.Default.Register<NotificationMessage<object>>(this, m => Notification(m), false);
            this._dataContext = vm == null ? new ProductAddViewModel(DialogCoordinator.Instance) : vm;
            DataContext = this._dataContext;
        }

        #region -- Window Fix --

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Places the caret in the name field as soon as the window appears, so typing can
            // start without a click.
            nameTextBox.Focus();
        }


        void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        void Window_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Closing is driven by the view model: any IsEnabled change triggers this check, and
            // once IsOpen is false, Successed becomes the result that the ShowDialog caller sees.
            if (!_dataContext.IsOpen)
            {
                DialogResult = _dataContext.Successed;
                this.Close();
            }
        }







        private void FocusChanged(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            if (sender is TextBox)
            {
                return;
            }
        }

        /// <summary>
        /// One handler serves both text boxes and password boxes; whichever raised it has all its
        /// content selected, and any other sender is left untouched.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox)
            {
                var textBox = sender as TextBox;
                if (textBox != null)
                {
                    textBox.SelectAll();
                }
            }
            else if (sender is PasswordBox)
            {
                var textBox = sender as PasswordBox;
                if (textBox != null)
                {
                    textBox.SelectAll();
                }
            }
        }
        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove moves the window for as long as the left button stays held on the panel.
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
