/// <summary>
/// A theme choice that, when applied, switches the application's base theme to the one named by
/// Name while keeping the accent currently in use.
/// </summary>
internal sealed class ThemeSwitchBehavior : ThemeViewModel
{
	public ThemeSwitchBehavior()
	{
	}
	/// <summary>
	/// The base theme's outline colour, kept as the foreground brush.
	/// </summary>
	public System.Windows.Media.Brush BorderColorBrush
	{
		get { return GetForegroundBrush(); }
		set { SetForegroundBrush(value); }
	}
	protected override void ApplyTheme(object parameter)
	{
        // Item2 of the detected style is the current accent, which is reused so that only the base
        // theme changes.
        System.Tuple<MahApps.Metro.AppTheme, MahApps.Metro.Accent> currentStyle = MahApps.Metro.ThemeManager.DetectAppStyle(System.Windows.Application.Current);
        MahApps.Metro.AppTheme theme = MahApps.Metro.ThemeManager.GetAppTheme(this.Name);
        MahApps.Metro.ThemeManager.ChangeAppStyle(System.Windows.Application.Current, currentStyle.Item2, theme);
	}
}
