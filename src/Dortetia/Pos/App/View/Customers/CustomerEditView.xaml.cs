/*
 * Drives a customer edit window bound to a CustomerEditViewModel. On load the view model's
 * LoadCommand runs; on unload the messenger registration made in the constructor is removed. When
 * the enabled state changes and the view model is no longer open, the window closes with Successed
 * as its dialog result. Focused text and password boxes are handed to Keyboard.TextBox, and
 * clicking one selects its content.
 */
using App.Customers;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dortetia.Pos.App.View.Customers
{
    /// <summary>
    /// CustomerEditView.xaml
    /// </summary>
    public partial class CustomerEditView
    {
        private CustomerEditViewModel mViewModel;

        internal CustomerEditView(CustomerEditViewModel viewModel)
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(this.CustomerEditView_Loaded);
            Unloaded += CustomerEditView_Unloaded;
            IsEnabledChanged += this.OnIsEnabledChanged;
            // Registers for every untokened NotificationMessage<object>; the handler below reacts
            // to none of them.
            Messenger.Default.Register<NotificationMessage<object>>(this, this.Messenger_Notification);
            this.mViewModel = viewModel;
            DataContext = mViewModel;
        }

        /// <summary>
        /// 初始化视图
        /// </summary>
        private void CustomerEditView_Loaded(object sender, RoutedEventArgs e)
        {
            mViewModel.LoadCommand.Execute(null);
        }

        private void CustomerEditView_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Closing depends on the view model clearing IsOpen before an IsEnabled change is
            // raised.
            if (!mViewModel.IsOpen)
            {
                this.DialogResult = mViewModel.Successed;
                this.Close();
            }
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // TextBox and PasswordBox are tested separately, and both are assigned to
            // Keyboard.TextBox, so focus in either kind of box updates the same target.
            if(sender is TextBox)
            {
                TextBox txt = sender as TextBox;
                if(txt != null)
                {
                    Keyboard.TextBox = txt;
                    return;
                }              
            }
            else if(sender is PasswordBox)
            {
                PasswordBox txt = sender as PasswordBox;
                Keyboard.TextBox = txt;
            }
        }

        /// <summary>
        /// Selects the whole content of a text or password box on mouse down, so typing replaces
        /// the old value; other senders are ignored.
        /// </summary>
        private void TextBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox txt = sender as TextBox;
                if (txt != null)
                {
                    txt.SelectAll();
                    return;
                }
            }
            else if (sender is PasswordBox)
            {
                PasswordBox txt = sender as PasswordBox;
                if (txt != null)
                {
                    txt.SelectAll();
                    return;
                }
            }            
        }

        private void Button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Returns on a null notification; otherwise it reads the text into a local and takes no
        /// action.
        /// </summary>
        private void Messenger_Notification(NotificationMessage<object> m)
        {
            if (m.Notification == null)            
                return;            

            string message = m.Notification;
        }

    }
}
