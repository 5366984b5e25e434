/*
 * Dialog for choosing a guider. Keyboard focus stays in SearchBox while Up and Down move the
 * selection in ResultGrid, and the window closes itself when the view model reports it is no
 * longer open.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Input;
using System.Windows;

namespace Dortetia.Pos.App.View.Guiders
{
    public partial class GuiderSearchView
    {
        private GuiderSelectViewModel viewModel;

        internal GuiderSearchView(GuiderSelectViewModel viewModel)
        {
            this.InitializeComponent();

            this.Loaded += new RoutedEventHandler(GuiderSearchView_Loaded);
            this.Unloaded += new RoutedEventHandler(GuiderSearchView_Unloaded);

            this.PreviewKeyDown += new KeyEventHandler(GuiderSearchView_PreviewKeyDown);
            this.ResultGrid.PreviewKeyDown += new KeyEventHandler(ResultGrid_PreviewKeyDown);

            //IsEnabled值改变
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(GuiderSearchView_IsEnabledChanged);
            //注册消息
            Messenger.Default.Register<NotificationMessage<dynamic>>(this, OnNotificationMessage);
            this.viewModel = viewModel == null ? new GuiderSelectViewModel(DialogCoordinator.Instance) : viewModel;
            this.DataContext = this.viewModel;
        }

        private void GuiderSearchView_Loaded(object sender, RoutedEventArgs e)
        {
            this.SearchBox.Focus();
            // Puts the caret after any text already in the box, so typing appends to it.
            this.SearchBox.SelectionStart = this.SearchBox.Text.Length;
        }

        private void GuiderSearchView_Unloaded(object sender, RoutedEventArgs e)
        {
            //销毁控件
            Messenger.Default.Unregister<NotificationMessage<dynamic>>(this);
        }

        private void GuiderSearchView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same close rule as FunctionBoardView: when IsEnabled changes and IsOpen is false,
            // Successed becomes the dialog result and the window closes.
            if (this.viewModel.IsOpen == false)
            {
                this.DialogResult = this.viewModel.Successed;
                this.Close();
            }
        }

        /// <summary>
        /// Runs on the window's tunnelling preview, so the arrows move the grid selection even
        /// while SearchBox has focus. Because both keys are always marked handled, they never reach
        /// the text box or the grid. Example with 3 rows: with nothing selected (-1), Down selects
        /// row 0; at row 2 Down does nothing; at row 0 Up does nothing. With no rows, neither key
        /// changes anything.
        /// </summary>
        private void GuiderSearchView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Up == e.Key)
            {
                if (this.ResultGrid.SelectedIndex > 0)
                {
                    this.ResultGrid.SelectedIndex -= 1;
                    this.ResultGrid.ScrollIntoView(this.ResultGrid.SelectedItem);
                }

                e.Handled = true;
            }
            else if (Key.Down == e.Key)
            {
                if (this.ResultGrid.SelectedIndex < (this.ResultGrid.Items.Count - 1))
                {
                    this.ResultGrid.SelectedIndex += 1;
                    this.ResultGrid.ScrollIntoView(this.ResultGrid.SelectedItem);
                }

                e.Handled = true;
            }
        }

        private void ResultGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return is explicitly left unhandled at the grid's preview stage, so the key keeps
            // routing.
            if (Key.Return == e.Key || Key.Return == e.Key)
            {
                e.Handled = false;
            }
        }

        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void OnNotificationMessage(NotificationMessage<dynamic> message)
        {
        }
    }
}
