/*
 * A login window that links its user name and password boxes to an on-screen keyboard and closes
 * itself when its view model finishes. The constructor registers the handlers, creates a
 * LoginViewModel3 with the optional user name and makes it the DataContext. Whichever box gains
 * keyboard focus becomes the keyboard's target, and a mouse press selects its whole content.
 * Closing is driven from the view model: an IsEnabled change with vm.IsOpen false sets
 * DialogResult to vm.Successed and closes. The Messenger registration made in the constructor is
 * dropped on Unloaded.
 */
using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Diagnostics;
using log4net;
using System.Reflection;
using MahApps.Metro.Controls;
using Dortetia.Pos.App.Control.KeyPad;
using GalaSoft.MvvmLight.Messaging;

namespace Dortetia.Pos.App
{
    /// <summary>
    /// LoginServerView.xaml 的交互逻辑
    /// </summary>
    public partial class LoginServerView : MetroWindow
    {
        protected ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private LoginViewModel3 vm = null;

        public LoginServerView(string username="")
        {
            InitializeComponent();
            Loaded += this.LoginWindow_Loaded;
            Unloaded += this.LoginServerView_Unloaded;
            IsEnabledChanged += this.LoginWindow_IsEnabledChanged;
            userNameBox.GotKeyboardFocus += txtUserName_GotKeyboardFocus;
            passwordBox.GotKeyboardFocus += txtPassword_GotKeyboardFocus;
            // Passing true makes the handler run even when the box has already marked the mouse
            // press handled, so a click still selects the whole content.
            userNameBox.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(txtUserName_MouseLeftButtonDown), true);
            passwordBox.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(txtPass_MouseLeftButtonDown), true);
            loginButton.Click += loginButton_Click;
            // Paired with Unregister in LoginServerView_Unloaded.
            Messenger.Default.Register<NotificationMessage<object>>(this, ProcessMessage);
            vm = new LoginViewModel3(DialogCoordinator.Instance, username);
            DataContext = vm;
            // A prefilled user name locks the box, so only the password can be entered.
            if (!string.IsNullOrWhiteSpace(username))
            {
                userNameBox.IsReadOnly = true;
            }
        }

        private void loginButton_Click(object sender, RoutedEventArgs e)
        {
            // Starts whatever AppSession.GetInstance().appKey names as a separate process. The
            // window stays open.
            Process.Start(AppSession.GetInstance().appKey);
        }

        private void LoginWindow_Loaded(object sender, RoutedEventArgs e)
        {
            userNameBox.Focus();
        }

        private void LoginServerView_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        /// <summary>
        /// Same close rule as MessageBoxView: any IsEnabled change while vm.IsOpen is false ends
        /// the dialog with vm.Successed as its result.
        /// </summary>
        private void LoginWindow_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.vm.IsOpen == false)
            {
                this.DialogResult = this.vm.Successed;
                this.Close();
            }
        }

        /// <summary>
        /// Both branches do the same thing, so any TextBox or PasswordBox that gains focus becomes
        /// the keyboard target. Other senders are ignored.
        /// </summary>
        private void txtUserName_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (sender is TextBox)
            {
                OnKeyboardFocusChanged(sender);
            }
            else if (sender is PasswordBox)
            {
                OnKeyboardFocusChanged(sender);
            }
        }

        private void txtUserName_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox textBox = sender as TextBox;

                textBox.SelectAll();
            }
            else if (sender is PasswordBox)
            {
                PasswordBox passwordBox = sender as PasswordBox;
                passwordBox.SelectAll();
            }
        }

        private void txtPassword_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (sender is TextBox)
            {
                OnKeyboardFocusChanged(sender);
            }
            else if (sender is PasswordBox)
            {
                OnKeyboardFocusChanged(sender);
            }
        }

        private void OnKeyboardFocusChanged(object sender)
        {
            // Later key presses on keyboard are typed into this element.
            keyboard.TextBox = sender as UIElement;
        }

        private void txtPass_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox textBox = sender as TextBox;

                textBox.SelectAll();
            }
            else if (sender is PasswordBox)
            {
                PasswordBox passworBox = sender as PasswordBox;
                passworBox.SelectAll();
            }
        }

        private void MetroWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Moves the window with the mouse while the left button is held down.
            DragMove();
        }
        
        #region Messenger
        /// <summary>
        /// Receives notifications sent through Messenger.Default between construction and Unloaded.
        /// </summary>
        private void ProcessMessage(NotificationMessage<object> msg)
        {
            switch (msg.Notification)
            {

            }
        }
        #endregion
    }
}
