// Stand-in for the MahApps.Metro dialog service: the dialogs are plain WPF windows and message
// boxes, owned by the window whose DataContext is the calling view model.
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls.Dialogs
{
    public enum MetroDialogColorScheme
    {
        Theme,
        Accented,
        Inverted
    }

    public enum MessageDialogStyle
    {
        Affirmative,
        AffirmativeAndNegative
    }

    public enum MessageDialogResult
    {
        Canceled = -1,
        Negative = 0,
        Affirmative = 1
    }

    public class MetroDialogSettings
    {
        public MetroDialogSettings()
        {
            AffirmativeButtonText = "OK";
            AnimateShow = true;
            AnimateHide = true;
        }

        public MetroDialogColorScheme ColorScheme { get; set; }

        public bool AnimateShow { get; set; }

        public bool AnimateHide { get; set; }

        public string AffirmativeButtonText { get; set; }
    }

    public class LoginDialogSettings : MetroDialogSettings
    {
        public bool ShouldHideUsername { get; set; }

        public string PasswordWatermark { get; set; }

        public double DialogMessageFontSize { get; set; }
    }

    public class LoginDialogData
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }

    /// <summary>A dialog shown inside a window. The stand-in shows none, so none is ever current.</summary>
    public class CustomDialog : ContentControl
    {
    }

    /// <summary>A small window with a title and a message that stays open until CloseAsync.</summary>
    public class ProgressDialogController
    {
        private readonly Window window;

        internal ProgressDialogController(Window window)
        {
            this.window = window;
        }

        public void SetIndeterminate()
        {
            ((StackPanel)window.Content).Children.Add(new ProgressBar { IsIndeterminate = true, Height = 8 });
        }

        public Task CloseAsync()
        {
            window.Close();
            return Task.CompletedTask;
        }
    }

    public interface IDialogCoordinator
    {
        Task<ProgressDialogController> ShowProgressAsync(object context, string title, string message, bool isCancelable = false, MetroDialogSettings settings = null);

        Task<LoginDialogData> ShowLoginAsync(object context, string title, string message, LoginDialogSettings settings = null);

        Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null);

        Task<TDialog> GetCurrentDialogAsync<TDialog>(object context) where TDialog : CustomDialog;
    }

    public class DialogCoordinator : IDialogCoordinator
    {
        public static readonly IDialogCoordinator Instance = new DialogCoordinator();

        public Task<ProgressDialogController> ShowProgressAsync(object context, string title, string message, bool isCancelable = false, MetroDialogSettings settings = null)
        {
            StackPanel panel = new StackPanel { Margin = new Thickness(20) };
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
            Window window = NewWindow(context, title, panel);
            window.Show();
            return Task.FromResult(new ProgressDialogController(window));
        }

        public Task<LoginDialogData> ShowLoginAsync(object context, string title, string message, LoginDialogSettings settings = null)
        {
            settings = settings ?? new LoginDialogSettings();
            TextBox username = new TextBox();
            PasswordBox password = new PasswordBox();
            Button ok = new Button { Content = settings.AffirmativeButtonText, IsDefault = true };
            StackPanel panel = new StackPanel { Margin = new Thickness(20) };
            panel.Children.Add(new TextBlock { Text = message, FontSize = settings.DialogMessageFontSize > 0 ? settings.DialogMessageFontSize : 14, TextWrapping = TextWrapping.Wrap });
            if (!settings.ShouldHideUsername)
            {
                panel.Children.Add(username);
            }
            panel.Children.Add(password);
            panel.Children.Add(ok);
            Window window = NewWindow(context, title, panel);
            ok.Click += (s, e) => window.DialogResult = true;
            password.Loaded += (s, e) => password.Focus();
            LoginDialogData data = window.ShowDialog() == true ? new LoginDialogData { Username = username.Text, Password = password.Password } : null;
            return Task.FromResult(data);
        }

        public Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            MessageBoxButton buttons = style == MessageDialogStyle.Affirmative ? MessageBoxButton.OK : MessageBoxButton.OKCancel;
            MessageBoxResult result = MessageBox.Show(message, title, buttons);
            return Task.FromResult(result == MessageBoxResult.Cancel ? MessageDialogResult.Negative : MessageDialogResult.Affirmative);
        }

        public Task<TDialog> GetCurrentDialogAsync<TDialog>(object context) where TDialog : CustomDialog
        {
            return Task.FromResult<TDialog>(null);
        }

        private static Window NewWindow(object context, string title, UIElement content)
        {
            Window owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.DataContext == context) ?? Application.Current.MainWindow;
            return new Window
            {
                Title = title,
                Content = content,
                SizeToContent = SizeToContent.WidthAndHeight,
                MinWidth = 300,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = owner != null && owner.IsVisible ? owner : null,
            };
        }
    }
}
