using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace Dortetia.Pos.App.View.HangOrders
{
    /// <summary>
    /// HangOrderPeopleNumView.xaml 的交互逻辑
    /// </summary>
#pragma warning disable S1118 // Utility classes should not have public constructors
    public partial class HangOrderPeopleNumView : MetroWindow
#pragma warning restore S1118 // Utility classes should not have public constructors
    {

        /// <summary>
        /// Also read on close for IsOpen and Successed, so a null argument fails there rather than
        /// here.
        /// </summary>
        GuiderDialog _viewModel;

        /// <summary>
        /// ctor
        /// </summary>
        internal HangOrderPeopleNumView(GuiderDialog lvm)
        {
            this.InitializeComponent();

            this.Loaded += HangOrderPeopleNumView_Loaded;
            this.Unloaded += HangOrderPeopleNumView_Unloaded;
            this.IsEnabledChanged += HangOrderPeopleNumView_IsEnabledChanged;


            // Messages are received but nothing is acted on beyond the null check; the
            // registration is still paired with the Unregister in Unloaded.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this, this.ReceiveMessage);

            this._viewModel = lvm;
            this.DataContext = this._viewModel;

        }


        /// <summary>
        /// window loaded, focus the people number box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HangOrderPeopleNumView_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is set on Loaded because controls cannot take keyboard focus before the window
            // is shown.
            PeopleNumBox.Focus();
        }


        /// <summary>
        /// window unloaded, unregister the msg instance
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HangOrderPeopleNumView_Unloaded(object sender, RoutedEventArgs e)
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this);
        }


        /// <summary>
        /// when work done, the popup window will be closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HangOrderPeopleNumView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this._viewModel.IsOpen is false)
            {
                // DialogResult can only be set on a window opened with ShowDialog; setting it
                // closes the window, so the following Close is only a fallback.
                this.DialogResult = this._viewModel.Successed;
                this.Close();
            }
        }

        private void ReceiveMessage(GalaSoft.MvvmLight.Messaging.NotificationMessage<object> msg)
        {
            var notify = msg.Notification;
            if (notify == null) { return; }


        }


    }
}
