/*
 * Runs a stock-flow notice window that lists items in a grid bound to a StockFlowConfirmViewModel,
 * which is created with the MahApps dialog coordinator when none is given. Key presses go to the
 * view model's OnKeyDown, and the window then scrolls the grid to the selected row on Up and Down.
 * The only messenger notification it acts on is the view model's MessageKey, which opens the help
 * window modally. Once IsOpen turns false, the window closes with the view model's Successed flag.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;

namespace Dortetia.Pos.App.View.StockFlows
{
    public partial class StockFlowNoticeView : MetroWindow
    {
        private StockFlowConfirmViewModel viewModel;

        /// <summary>
        /// InitializeComponent comes first so that itemsGrid exists for the Loaded and key
        /// handlers.
        /// </summary>
        internal StockFlowNoticeView(StockFlowConfirmViewModel main = null)
        {
            InitializeComponent();

            this.Loaded += StockFlowOutWindow_Loaded;
            this.Unloaded += StockFlowOutWindow_Unloaded;
            this.PreviewKeyDown += StockFlowOutWindow_PreviewKeyDown;
            this.IsEnabledChanged += StockFlowOutWindow_IsEnabledChanged;
            Messenger.Default.Register<NotificationMessage<object>>(this, Messenging_NotifyColleaguesNew);

            viewModel = main == null ? new StockFlowConfirmViewModel(DialogCoordinator.Instance) : main;
            this.DataContext = viewModel;

            setWindowState();
        }

        private void StockFlowOutWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //选中第一行
            this.itemsGrid.SelectedIndex = 0;
        }

        private void StockFlowOutWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        private void StockFlowOutWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Runs before the arrow-key check, so the view model can change the selection and the
            // scroll below then follows the new row.
            viewModel.OnKeyDown(sender, e);

            // The view model moves the selected notice, which itemsGrid shows; scrolling only
            // happens when it has a selection, otherwise the arrow key keeps its default grid
            // navigation.
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                if (this.itemsGrid.SelectedItem != null)
                {
                    this.itemsGrid.ScrollIntoView(this.itemsGrid.SelectedItem);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Acts only when the view model reports it is no longer open. The view model's Successed
        /// value then becomes the result returned by ShowDialog to the owner.
        /// </summary>
        private void StockFlowOutWindow_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!viewModel.IsOpen)
            {
                this.DialogResult = viewModel.Successed;
                this.Close();
            }
        }

        /// <summary>
        /// The window always opens maximized without a title bar; FullScreen only controls whether
        /// it covers the taskbar.
        /// </summary>
        private void setWindowState()
        {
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

        private void MainGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Other windows registered on the same default messenger receive these notifications too,
        /// so any token other than MessageKey is ignored here.
        /// </summary>
        void Messenging_NotifyColleagues(NotificationMessage<object> msg)
        {
            if (msg.Notification == null)
            {
                return;
            }

            if (msg.Notification == StockFlowConfirmViewModel.MessageKey)
            {
                var window = new Help.HelpView(msg.Content as MessageDialogViewModel);
                //窗口居中上层显示
                window.Owner = this;
                window.ShowDialog();
            }
        }

        //通知窗口
        void Messenging_NotifyColleaguesNew(NotificationMessage<object> msg)
        {
            Messenging_NotifyColleagues(msg);
        }
    }
}
