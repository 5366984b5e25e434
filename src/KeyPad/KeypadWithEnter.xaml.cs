/*
 * A numeric keypad user control that tracks its typed text in Result and also types each key into
 * an optional target TextBox. Each button's CommandParameter picks the action: "C" clears, "CE"
 * deletes the last character, "Enter" does nothing, and anything else appends the button's
 * Content. The simulated keystrokes sent to the TextBox are just the key's text, or nothing for
 * the three control keys.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace KeyPad
{
    /// <summary>
    /// KeypadWithEnter.xaml 的交互逻辑
    /// </summary>
    public partial class KeypadWithEnter : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        private string _token;

        public KeypadWithEnter()
        {
            InitializeComponent();
            // The control is its own DataContext, so its XAML can bind directly to Result.
            this.DataContext = this;
            Result = string.Empty;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Result
        {
            get => _token;
            set
            {
                // Raises PropertyChanged on every set, even when the value does not change.
                _token = value;
                OnPropertyChanged("Result");
            }
        }

        /// <summary>
        /// 键盘输入的目标文本框
        /// </summary>
        public TextBox TextBox { get; set; }

        /// <summary>
        /// 数字键盘的事件触发器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PadButtonTapped(object sender, RoutedEventArgs e)
        {
            var b = sender as Button;
            var txt = b.Content.ToString();
            // CommandParameter decides the action, while Content is the text that gets typed.
            switch (b.CommandParameter.ToString())
            {
                case "C":
                    // Only Result is cleared; an empty string is typed, so the target TextBox
                    // keeps its text.
                    txt = "";
                    Result = string.Empty;
                    break;

                case "Enter":
                    txt = "";
                    break;

                case "CE":
                    txt = "";
                    // Example: Result "123" becomes "12"; the guard keeps Remove from throwing on
                    // an empty string.
                    if (Result.Length > 0)
                    {
                        Result = Result.Remove(Result.Length - 1);
                    }

                    break;

                default:
                    // A digit button appends its Content; for example "12" plus "3" gives "123",
                    // and "3" is also typed into the TextBox.
                    Result += b.Content.ToString();
                    break;
            }

            if (TextBox != null)
            {
                this.InsertText(TextBox, txt);
            }
        }

        #region 将文本插入到指定控件中

        /// <summary>
        /// 将文本插入到指定控件中
        /// </summary>
        /// <param name="box"></param>
        /// <param name="txt"></param>
        private void InsertText(UIElement box, string txt)
        {
            // Focus is queued on the element's dispatcher at Input priority rather than set
            // directly.
            box.Dispatcher.BeginInvoke(new Action(() =>
            {
                box.Focus();
            }), System.Windows.Threading.DispatcherPriority.Input);

            KeyboardSimulator.TypeText(box, txt);
        }

        #endregion

        private void OnPropertyChanged(string propertyName)
        {
            // The null check skips raising the event when nothing is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
