// Stand-in for the MahApps.Metro window and controls that the program uses, built on plain WPF.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
        public static readonly DependencyProperty FlyoutsProperty =
            DependencyProperty.Register("Flyouts", typeof(FlyoutsControl), typeof(MetroWindow), new PropertyMetadata(null, OnFlyoutsChanged));

        public bool IgnoreTaskbarOnMaximize { get; set; }

        /// <summary>With no window style the window has no border or title bar of its own.</summary>
        public bool UseNoneWindowStyle
        {
            get { return WindowStyle == WindowStyle.None; }
            set { WindowStyle = value ? WindowStyle.None : WindowStyle.SingleBorderWindow; }
        }

        public FlyoutsControl Flyouts
        {
            get { return (FlyoutsControl)GetValue(FlyoutsProperty); }
            set { SetValue(FlyoutsProperty, value); }
        }

        private static void OnFlyoutsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The flyouts lie over the window's content: both share one grid.
            MetroWindow window = (MetroWindow)d;
            window.Loaded += (s, a) =>
            {
                if (window.Content is UIElement content && !(content is Grid g && g.Children.Contains(window.Flyouts)))
                {
                    Grid host = new Grid();
                    window.Content = host;
                    host.Children.Add(content);
                    host.Children.Add(window.Flyouts);
                }
            };
        }
    }

    public class FlyoutsControl : ItemsControl
    {
    }

    public enum Position
    {
        Left,
        Right,
        Top,
        Bottom
    }

    /// <summary>A panel that is shown only while IsOpen is set.</summary>
    public class Flyout : ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(Flyout),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((Flyout)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public Flyout()
        {
            Visibility = Visibility.Collapsed;
        }

        public Position Position
        {
            get { return HorizontalAlignment == HorizontalAlignment.Left ? Position.Left : Position.Right; }
            set { HorizontalAlignment = value == Position.Left ? HorizontalAlignment.Left : HorizontalAlignment.Right; }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }
    }

    /// <summary>A number box: a text box whose text is the number.</summary>
    public class NumericUpDown : TextBox
    {
    }

    public class ToggleSwitch : CheckBox
    {
    }
}
