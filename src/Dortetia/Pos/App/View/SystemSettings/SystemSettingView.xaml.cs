using System.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Dortetia.Pos.App.View.WebOrders;

namespace Dortetia.Pos.App.View.SystemSettings
{
    /// <summary>
    /// 系统设置窗口: holds the settings pages, each of which builds its own view model and saves
    /// its own values; the web order settings open from here.
    /// </summary>
    public partial class SystemSettingView : MetroWindow
    {
        internal SystemSettingView(PlainSettingsViewModel viewModel)
        {
            InitializeComponent();

            this.TicketSettingPage.DataContext = new SettingsViewModel2(DialogCoordinator.Instance);
            this.WebOrderSettingButton.Click += OnWebOrderSettingButtonClick;
            this.DataContext = viewModel;
        }

        private void OnWebOrderSettingButtonClick(object sender, RoutedEventArgs e)
        {
            Window window = new WebOrderSettingView();
            window.Owner = this;
            window.ShowDialog();
        }
    }
}
