/*
 * Code-behind for a product edit window that needs a ProductEditViewModel from its caller, such as
 * the one ProductManageView receives over the messenger. On load it calls the view model's
 * SaveProductAsync. It closes when the view model reports IsOpen false and returns Successed as
 * the dialog result. A shared mouse-down handler selects the contents of text boxes and password
 * boxes, a panel drags the window, and the MvvmLight registration lasts until Unloaded.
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
    /// ProductEditView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductEditView : MetroWindow
    {
        private ProductEditViewModel _dataContext;
        /// <summary>
        /// Unlike the add view there is no default here: vm is stored as given and read by the load
        /// and close handlers.
        /// </summary>
        internal ProductEditView(ProductEditViewModel vm)
        {
            InitializeComponent();
            #region --Window fix --
            this.Loaded += Window_Loaded;
            this.Unloaded += Window_Unloaded;
            this.IsEnabledChanged += Window_IsEnabledChanged;
            #endregion
            Messenger.Default.Register<NotificationMessage<object>>(this, m => Notification(m), false);
            this._dataContext = vm;
            DataContext = this._dataContext;
        }

        #region -- Window Fix --

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs as soon as the window has loaded; nothing here awaits or inspects what the call
            // returns.
            this._dataContext.SaveProductAsync();
        }


        void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        void Window_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // IsOpen turning false is the close signal; Successed is then copied into DialogResult
            // before the window closes.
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
        /// Selects all content of whichever text box or password box raised the event; other
        /// senders are ignored.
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
            // Lets the window be repositioned by dragging the panel with the left button.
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
