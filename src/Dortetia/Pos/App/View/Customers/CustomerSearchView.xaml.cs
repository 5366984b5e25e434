/*
 * Code-behind for a modal customer search window bound to a CustomerSearchViewModel. Arrow keys
 * move the result grid's selection even while the search box has focus. Enter or a double-click on
 * the grid runs the view model's DetailCommand. A selection notification on the default messenger
 * opens a CustomerDetailView over this window. Like the other dialogs, it closes with the view
 * model's Successed flag when IsEnabled changes and IsOpen is false.
 */
using System;
using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;

namespace Dortetia.Pos.App.View.Customers
{
    /// <summary>
    /// CustomerSearchView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerSearchView
    {
        private CustomerSearchViewModel _mViewModel;

        internal CustomerSearchView(CustomerSearchViewModel viewModel = null)
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            // Because this preview handler sits on the window, it sees a key before the focused
            // search box does.
            PreviewKeyDown += CustomerList_PreviewKeyDown;    
            ResultGrid.PreviewKeyDown += DataGrid_PreviewKeyDown; 
            ResultGrid.MouseDoubleClick += DataGrid_MouseDoubleClick;
            IsEnabledChanged += OnIsEnabledChanged;

            Messenger.Default.Register<NotificationMessage<object>>(this, OnNotificationMessageRecieved);

            _mViewModel = viewModel;
            DataContext = this._mViewModel;
        }

        //处理Loaded事件
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            SearchTextBox.Focus();
            // The caret goes to the end so typing adds to any text already in the box.
            SearchTextBox.SelectionStart = SearchTextBox.Text.Length;
        }

        //处理Unloaded事件
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        //处理IsEnabledChanged事件
        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_mViewModel.IsOpen) return;
            DialogResult = _mViewModel.Successed;
            this.Close();
        }

        //处理窗口拖动事件
        private void HeaderLeftRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        //处理PreviewKeyDown事件
        private void CustomerList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // While the view model is waiting, every key is swallowed. This window-level handler
            // runs before the grid's own preview handler, so Enter cannot start DetailCommand
            // then.
            if (this._mViewModel.IsWaiting)
            {
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Up)
            {
                if (ResultGrid.SelectedIndex > 0)
                {
                    ResultGrid.SelectedIndex--;
                    ResultGrid.ScrollIntoView(ResultGrid.SelectedItem);
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                // With no row selected (index -1) and 3 rows, Down selects row 0. With 0 rows, -1
                // < -1 fails and nothing moves. Up at index 0 also stays put.
                if (ResultGrid.SelectedIndex < ResultGrid.Items.Count - 1)
                {
                    ResultGrid.SelectedIndex++;
                    ResultGrid.ScrollIntoView(ResultGrid.SelectedItem);
                }
                e.Handled = true;
            }           
        }  
        
        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                _mViewModel.DetailCommand.Execute(null);
                // Marking Enter handled keeps the DataGrid from doing its own Enter step to the
                // next row.
                e.Handled = true;
            }
        }  
        
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // A left-button double-click takes the same path as Enter, calling the command
                // with no parameter.
                _mViewModel.DetailCommand.Execute(null);
            }
        } 
        
        //接受消息处理
        private void OnNotificationMessageRecieved(NotificationMessage<object> notification)
        {
            if (notification.Notification == null) return;
            var message = notification.Notification;
            // The default messenger hands every NotificationMessage<object> to each registered
            // view, so this token check picks out the selection message.
            if (CustomerSearchViewModel.SelectionMessageToken.Equals(message))
            {
                // NotificationMessage<T> derives from GenericMessage<T>, so the cast holds.
                // Content of another type yields a null view model. ShowDialog blocks until the
                // detail window closes.
                Window window = new CustomerDetailView(((GenericMessage<object>)notification).Content as CustomerItemViewModel);
                window.Owner = this;
                window.ShowDialog();
            }
        }
    }
}
