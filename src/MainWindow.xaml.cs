using System.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

/// <summary>
/// 主窗口：显示 ShellViewModel 的内容（销售界面），并把按键交给销售界面的快捷键处理
/// </summary>
public partial class MainWindow : MetroWindow
{
    private readonly ShellViewModel viewModel;

    private bool sessionStarted;

    public MainWindow()
    {
        InitializeComponent();
        viewModel = new ShellViewModel(DialogCoordinator.Instance);
        DataContext = viewModel;
        viewModel.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == "IsOpen" && !viewModel.IsOpen)
            {
                Close();
            }
        };
        // The cashier sign-in window is owned by this window, so the session starts once it is shown.
        ContentRendered += (s, e) =>
        {
            if (!sessionStarted)
            {
                sessionStarted = true;
                viewModel.StartSession();
            }
        };
        // The sync thread is a foreground thread: it stops with the window.
        Closed += (s, e) => viewModel.StopSync();
        PreviewKeyDown += (s, e) =>
        {
            SalesViewModel sales = (viewModel.Content as FrameworkElement)?.DataContext as SalesViewModel;
            if (sales != null)
            {
                sales.HandleKeyDown(s, e);
            }
        };
    }
}
