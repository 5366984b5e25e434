/*
 * Code-behind for a store picker window. Loading the window starts the view model's selection run,
 * and arrow keys move the StoreGrid selection one row at a time. The window closes with the view
 * model's Successed as DialogResult once IsOpen is false on an IsEnabled change. It has no
 * messenger subscription.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using log4net;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using GalaSoft.MvvmLight.Messaging;


using GalaSoft.MvvmLight;

namespace Dortetia.Pos.App.View.Stores
{
    /// <summary>
    /// StoreSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class StoreSelectView : MetroWindow
    {
        private StoreSelectionViewModel viewModel;

        internal StoreSelectView(StoreSelectionViewModel model = null)
        {
            InitializeComponent();
            this.Loaded += OnViewLoaded;
            this.IsEnabledChanged += OnIsEnabledChanged;
            // The window-level preview handler moves the grid selection on arrow keys from
            // anywhere in the window, while the grid's own preview handler deals with Return.
            this.PreviewKeyDown += OnStoreDataGridPreviewKeyDown;
            this.StoreGrid.PreviewKeyDown += OnPreviewKeyDown;

            viewModel = (model == null) ? new StoreSelectionViewModel(DialogCoordinator.Instance) : model;
            this.DataContext = viewModel;
        }

        private void OnViewLoaded(object sender, RoutedEventArgs e)
        {
            // Runs on every Loaded, and this handler does not wait on the call.
            viewModel.RunSelectionAsync();
        }

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!viewModel.IsOpen)
            {
                this.DialogResult = viewModel.Successed;
                this.Close();
            }
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return is left unhandled, so it carries on to the grid and any later handlers.
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Moves the selection by one and stops at both ends. Arrows are always marked handled,
        /// even at an end, so the grid's own navigation never runs. With three rows, Down at index
        /// 2 stays at 2. With nothing selected (-1), Down selects row 0 and Up does nothing. With
        /// no rows, -1 &lt; -1 fails and nothing changes.
        /// </summary>
        private void OnStoreDataGridPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                if (this.StoreGrid.SelectedIndex > 0)
                {
                    this.StoreGrid.SelectedIndex--;
                    // Scrolls after the index change, so the newly selected row is visible.
                    this.StoreGrid.ScrollIntoView(this.StoreGrid.SelectedItem);
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                if (this.StoreGrid.SelectedIndex < this.StoreGrid.Items.Count - 1)
                {
                    this.StoreGrid.SelectedIndex++;
                    this.StoreGrid.ScrollIntoView(this.StoreGrid.SelectedItem);
                }
                e.Handled = true;
            }
        }

        private void OnViewTitlePreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
