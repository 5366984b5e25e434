// Stand-in for the ToastNotifications library: each message is a small borderless window at the
// bottom right of the screen that closes itself after a few seconds.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace ToastNotifications
{
    public class NotifierConfiguration
    {
    }

    public class Notifier
    {
        private readonly List<Window> shown = new List<Window>();

        public Notifier(Action<NotifierConfiguration> configure)
        {
            configure?.Invoke(new NotifierConfiguration());
        }

        public void ClearMessages(Lifetime.Clear.ClearAll clearStrategy)
        {
            foreach (Window window in shown.ToArray())
            {
                window.Close();
            }
        }

        internal void Show(string message, Color color)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Window window = new Window
                {
                    Content = new TextBlock { Text = message, Margin = new Thickness(12), Foreground = Brushes.White, TextWrapping = TextWrapping.Wrap },
                    Background = new SolidColorBrush(color),
                    WindowStyle = WindowStyle.None,
                    ResizeMode = ResizeMode.NoResize,
                    ShowInTaskbar = false,
                    Topmost = true,
                    ShowActivated = false,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    MaxWidth = 400,
                };
                window.Loaded += (s, e) =>
                {
                    window.Left = SystemParameters.WorkArea.Right - window.ActualWidth - 10;
                    window.Top = SystemParameters.WorkArea.Bottom - window.ActualHeight - 10 - shown.Count * 60;
                };
                window.Closed += (s, e) => shown.Remove(window);
                DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(4) };
                timer.Tick += (s, e) => { timer.Stop(); window.Close(); };
                shown.Add(window);
                window.Show();
                timer.Start();
            });
        }
    }
}

namespace ToastNotifications.Lifetime.Clear
{
    public class ClearAll
    {
    }
}

namespace ToastNotifications.Messages
{
    public static class WarningExtensions
    {
        public static void ShowWarning(this Notifier notifier, string message)
        {
            notifier.Show(message, Colors.DarkOrange);
        }
    }

    public static class ErrorExtensions
    {
        public static void ShowError(this Notifier notifier, string message)
        {
            notifier.Show(message, Colors.Firebrick);
        }
    }

    public static class SuccessExtensions
    {
        public static void ShowSuccess(this Notifier notifier, string message)
        {
            notifier.Show(message, Colors.ForestGreen);
        }
    }
}
