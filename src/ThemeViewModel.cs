/*
 * Holds an accent name and two stored brushes. Running ChangeThemeCommand applies the accent named
 * by Name to the whole application through MahApps ThemeManager, then records Name in a repository
 * under the key PosDatas.
 */
using MahApps.Metro;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

internal class ThemeViewModel
{
    private string name;
    private Brush foreground;
    private Brush background;
    private ICommand _cmd;
    private StockFlowRepository3 msgService = StockFlowRepository3.GetInstance();

    public ThemeViewModel()
    {

    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public Brush GetForegroundBrush()
    {
        return foreground;
    }

    public void SetForegroundBrush(Brush value)
    {
        foreground = value;
    }

    public Brush BackgroundBrush
    {
        get { return background; }
        set { background = value; }
    }

    /// <summary>
    /// The command is built on first access and cached, so every binding gets the same instance; it
    /// can always execute.
    /// </summary>
    public ICommand ChangeThemeCommand
    {
        get
        {
            if (_cmd == null)
            {
                RelayCommand2 command = new RelayCommand2();
                command.SetCanExecute(x => true);
                command.SetExecuteAction(x => ApplyTheme(x));
                _cmd = command;
            }
            return _cmd;
        }
    }

    protected virtual void ApplyTheme(object sender)
    {
        // DetectAppStyle returns the current base theme and accent as a pair; passing Item1 back
        // keeps the base theme and swaps only the accent.
        var theme = ThemeManager.DetectAppStyle(Application.Current);
        var accent = ThemeManager.GetAccent(Name);
        ThemeManager.ChangeAppStyle(Application.Current, accent, theme.Item1);
        msgService.Update(new NameValuePair("PosDatas", Name));
    }
}
