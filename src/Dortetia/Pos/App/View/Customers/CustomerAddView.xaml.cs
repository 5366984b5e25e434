/*
 * Code-behind for the add-customer dialog. It takes a supplied view model, or builds one bound to
 * the shared dialog coordinator, and runs its load command once the window is loaded. It closes
 * with the view model's Successed result after IsOpen is cleared and IsEnabled changes. Whichever
 * TextBox or PasswordBox takes keyboard focus becomes the target of the on-screen VirtualKeypad,
 * and a left press selects the box's contents.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using App.Customers;

namespace Dortetia.Pos.App.View.Customers
{
    /// <summary>
    /// CustomerAddView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerAddView : MetroWindow
    {
        CustomerAddDialogViewModel vm;

        #region "构造函数"
        internal CustomerAddView(CustomerAddDialogViewModel viewModel = null)
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(View_Loaded);
            this.Unloaded += new RoutedEventHandler(View_Unloaded);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(View_IsEnabledChanged);

            //注册消息
            Messenger.Default.Register<NotificationMessage<Object>>(this, HandleMessageBox);

            // Called without an argument, the dialog builds its own view model wired to
            // DialogCoordinator.Instance.
            vm = (viewModel == null) ? new CustomerAddDialogViewModel(DialogCoordinator.Instance) : viewModel;
            this.DataContext = vm;
        }

        void View_Loaded(object sender, RoutedEventArgs e)
        {
            // The load command runs before focus moves to the name box, each time the window
            // loads.
            vm.LoadCommand.Execute(null);
            CustomerNameBox.Focus();
        }

        void View_Unloaded(object sender, RoutedEventArgs e)
        {
            //注销事件
            Messenger.Default.Unregister<NotificationMessage<Object>>(this);
        }

        void View_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!vm.IsOpen)
            {
                DialogResult = vm.Successed;
                this.Close();
            }
        }

        /// <summary>
        /// Retargets the on-screen keypad to the control that now has keyboard focus; any other
        /// kind of control leaves the keypad's target unchanged.
        /// </summary>
        private void Input_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // 获得焦点
            if (sender is TextBox)
            {
                TextBox tb = sender as TextBox;
                if (tb != null)
                {
                    VirtualKeypad.TextBox = tb;
                }
            }
            else if (sender is PasswordBox)
            {
                PasswordBox pb = sender as PasswordBox;
                VirtualKeypad.TextBox = pb;
            }
        }
        /// <summary>
        /// Runs on the preview of the left press, before the box itself handles the click.
        /// </summary>
        private void TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox tb = sender as TextBox;
                if (tb != null)
                {
                    tb.SelectAll();            //全选内容
                }
            }
            else if (sender is PasswordBox)
            {
                PasswordBox pb = sender as PasswordBox;
                if (pb != null)
                {
                    pb.SelectAll();
                }
            }
        }


        private void CustomerAddView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        #endregion

        #region "消息"
        /// <summary>
        /// Messages are received while the window is loaded, but none is acted on.
        /// </summary>
        void HandleMessageBox(NotificationMessage<Object> message)
        {
            if (message.Notification == null)
            {
                return;
            }
        }
        #endregion

    }
}
