/*
 * Runs a maximized confirmation dialog around a ProductRequestConfirmViewModel; the
 * product-request window opens it modally. It focuses ConfirmTextBox on load and listens on the
 * default messenger until Unloaded without acting on messages. It closes when the view model's
 * IsOpen turns false, returning Successed through DialogResult, and DragMove lets the user move
 * it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace Dortetia.Pos.App.View.ProductRequests
{
    /// <summary>
    /// ProductRequestConfirmView.xaml 的交互逻辑
    /// </summary>
#pragma warning disable S1118 // Utility classes should not have public constructors
    public partial class ProductRequestConfirmView : MetroWindow
#pragma warning restore S1118 // Utility classes should not have public constructors
    {

        ProductRequestConfirmViewModel _viewModel;

        /// <summary>
        /// ctor
        /// </summary>
        internal ProductRequestConfirmView(ProductRequestConfirmViewModel viewModel)
        {
            this.InitializeComponent();

            this.Loaded += ProductRequestConfirmView_Loaded;
            this.Unloaded += ProductRequestConfirmView_Unloaded;
            this.IsEnabledChanged += ProductRequestConfirmView_IsEnabledChanged;


            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this, this.ReceiveMessage);

            // There is no null fallback here, so a view model must be supplied: the close handler
            // reads IsOpen and Successed from it.
            this._viewModel = viewModel;
            this.DataContext = this._viewModel;

            ResizeViewer();
        }



        /// <summary>
        /// window loaded, focus the confirm box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProductRequestConfirmView_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs once the window is loaded, when ConfirmTextBox can take keyboard focus.
            this.ConfirmTextBox.Focus();
        }


        /// <summary>
        /// window unloaded, unregister the msg instance
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProductRequestConfirmView_Unloaded(object sender, RoutedEventArgs e)
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this);
        }


        /// <summary>
        /// when work done, the popup window will be closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProductRequestConfirmView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Checked on every IsEnabled change; DialogResult is only valid because the caller
            // opens this window with ShowDialog.
            if (this._viewModel.IsOpen is false)
            {
                this.DialogResult = this._viewModel.Successed;
                this.Close();
            }
        }



        private void ResizeViewer()
        {


            // The window is maximized and chrome-less either way; FullScreen only decides whether
            // the taskbar is covered.
            if (AppSession.GetInstance().FullScreen)
            {
                this.IgnoreTaskbarOnMaximize = true;
                this.WindowState = WindowState.Maximized;
                this.UseNoneWindowStyle = true;
            }
            else
            {

                this.IgnoreTaskbarOnMaximize = false;
                this.WindowState = WindowState.Maximized;
                this.UseNoneWindowStyle = true;


            }
        }
              
        private void GoodsPopWin_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Requires the left mouse button to be down; moves the window with the pointer.
            this.DragMove();
        }

        private void ReceiveMessage(GalaSoft.MvvmLight.Messaging.NotificationMessage<object> msg)
        {
            // Nothing beyond the null check happens for any message.
            var notify = msg.Notification;
            if (notify == null) { return; }
        }
    }
}
