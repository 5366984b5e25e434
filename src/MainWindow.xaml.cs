using MahApps.Metro.Controls;

/// <summary>
/// 主窗口
/// </summary>
public partial class MainWindow : MetroWindow
{
    public MainWindow()
    {
        InitializeComponent();
    }
}
