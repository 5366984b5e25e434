/*
 * An on-screen keyboard control that turns button clicks into text. Each key click goes to
 * OnClickHandler, which flips the case of the letter keys, edits the Result string, or does
 * neither, and then passes a key string to KeyboardSimulator.TypeText for the element held in
 * TextBox. Result and the two Show flags raise PropertyChanged, and the control is its own
 * DataContext so its XAML can bind to them. While TextBox is null nothing is typed, though Result
 * still changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Dortetia.Pos.App.Control.KeyPad
{
    /// <summary>
    /// VirtualKeyboard.xaml 的交互逻辑
    /// </summary>
    public partial class VirtualKeyboard : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backs ShowNumericKeyboard despite its name; it starts false.
        /// </summary>
        private bool reservedPropertyChanInt;
        private string reservedPropertyChangString;
        private UIElement reservedPropertyChanUIElement;

        public VirtualKeyboard()
        {
            InitializeComponent();
            DataContext = this;
            // Starts empty rather than null, so the Length check on Backspace has a string to read
            // from the first click.
            Result = string.Empty;
        }

        private PropertyChangedEventHandler m_PropertyChanged;
        /// <summary>
        /// Lock-free add and remove: each loop builds a new delegate from the value it read and
        /// swaps it in with CompareExchange only if the field still holds that value; if another
        /// thread changed it in between, the loop retries with the newer delegate.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler oldHandler;
                PropertyChangedEventHandler baseHandler = m_PropertyChanged;
                do
                {
                    oldHandler = baseHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(oldHandler, value);
                    baseHandler = Interlocked.CompareExchange(ref m_PropertyChanged, newHandler, oldHandler);
                } while (baseHandler != oldHandler);
            }
            remove
            {
                PropertyChangedEventHandler oldHandler;
                PropertyChangedEventHandler baseHandler = m_PropertyChanged;
                do
                {
                    oldHandler = baseHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(oldHandler, value);
                    baseHandler = Interlocked.CompareExchange(ref m_PropertyChanged, newHandler, oldHandler);
                } while (baseHandler != oldHandler);
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (m_PropertyChanged != null)
            {
                m_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// 显示数字键盘
        /// </summary>
        public Boolean ShowNumericKeyboard
        {
            get { return reservedPropertyChanInt; }
            set
            {
                reservedPropertyChanInt = value;
                OnPropertyChanged("ShowNumericKeyboard");
            }
        }

        /// <summary>
        /// 显示键盘
        /// </summary>
        public Boolean ShowKeyboard
        {
            get { return reservedPropertyChanBool; }
            set
            {
                reservedPropertyChanBool = value;
                OnPropertyChanged("ShowKeyboard");
            }
        }

        /// <summary>
        /// ShowKeyboard starts true, while ShowNumericKeyboard starts false.
        /// </summary>
        private bool reservedPropertyChanBool = true;
        /// <summary>
        /// 返回的结果
        /// </summary>
        public String Result
        {
            get { return reservedPropertyChangString; }
            private set
            {
                reservedPropertyChangString = value;
                OnPropertyChanged("Result");
            }
        }

        /// <summary>
        /// 绑定
        /// </summary>
        public UIElement TextBox
        {
            get { return reservedPropertyChanUIElement; }
            // Plain setter with no change notification; it holds the element that typed keys are
            // sent to.
            set { reservedPropertyChanUIElement = value; }
        }

        /// <summary>
        /// Key labels that get wrapped in BUTTION_NAME markers before TypeText: the number row, its
        /// shifted symbols, and the q to p row with brackets and backslash. Other keys, such as a
        /// or space, are sent as they are.
        /// </summary>
        private static string[] reservedFieldStringArr = new string[]
{"`", "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "-", "=", "~", "!", "@", "#", "$", "%", "^", "&", "*", "(", ")", "_",
"+", "q", "Q", "w", "W", "e", "E", "r", "R", "t", "T", "y", "Y", "u", "U", "i", "I", "o", "O", "p", "P", "[", "]", "\\" };
        /// <summary>
        /// A Caps press flips letter labels and sends an empty string. BUTTION_NAME_QUXIAO and
        /// BUTTION_NAME_CHONGSHI also send an empty string. Space sends one space. Backspace trims
        /// Result and sends CAPS. Any other key appends its label to Result and sends that label.
        /// Space therefore types into TextBox but adds nothing to Result.
        /// </summary>
        private void OnClickHandler(object sender, RoutedEventArgs e)
        {
            string w;
            Button pD = sender as Button; if (pD != null)
            {
                w = pD.Content.ToString();
                // The CommandParameter, not the label, picks the branch, so a key keeps its role
                // while Caps changes its label.
                string name = pD.CommandParameter.ToString();
                if (name == "BUTTION_NAME_CAPS")
                {
                    #region 更换键盘大小写
                    Regex regex = new Regex(@"[a-z]"), regex1 = new Regex(@"[A-Z]");
                    //遍历Grid的Children。
                    foreach (var item in keyPanel.Children)
                    {
                        Grid grid = item as Grid;    //item是UIElement，转换为Grid格式。
                        if (grid != null)
                        {
                            foreach (var gridItem in grid.Children)
                            {
                                Button btn = gridItem as Button;     //gridItem是UIElement，转换为Button格式。
                                // Only single-character labels are flipped. For example, q becomes
                                // Q and Q becomes q, while 1 matches neither pattern and stays as
                                // it is.
                                if (btn != null && btn.Content.ToString().Length == 1)
                                {
                                    if (regex.Match(btn.Content.ToString()).Success)        //小写字母大写化。
                                    { btn.Content = btn.Content.ToString().ToUpper(); }
                                    else if (regex1.Match(btn.Content.ToString()).Success)   //大写字母小写化。
                                    { btn.Content = btn.Content.ToString().ToLower(); }
                                }
                            }
                        }
                    }
                    w = string.Empty;
                    #endregion
                }
                else if (name == "BUTTION_NAME_QUXIAO" || name == "BUTTION_NAME_CHONGSHI") { w = string.Empty; }
                else if (name == "Space") { w = " "; }
                else if (name == "Backspace")
                {
                    // Result loses its last character, or stays as it is when empty, and the
                    // string CAPS goes on to TypeText.
                    w = "CAPS";
                    if (Result.Length > 0)
                    { Result = Result.Remove(Result.Length - 1); }
                }
                else { Result += pD.Content.ToString(); }

                //判断数组中是否包含索引对应的值。
                if (reservedFieldStringArr.Contains(w))
                {
                    w = "BUTTION_NAME" + w + "BUTTION_NAME";
                }

                if (TextBox != null)
                {
                    recvKeyboardEvent(TextBox, w);
                }
            }
        }

        /// <summary>
        /// The action queued on the target's dispatcher at Input priority holds no statements.
        /// TypeText runs right away on the calling thread, outside that action.
        /// </summary>
        private void recvKeyboardEvent(UIElement sender, String name)
        {
            //生成一个临时变量，赋值当前UIElement
            var temp = sender;
            //根据temp的线程关系确定执行BeginInvoke
            temp.Dispatcher.BeginInvoke(new Action(() =>
            {
                //虚线框处理
            }), System.Windows.Threading.DispatcherPriority.Input);

            KeyboardSimulator.TypeText(temp, name);
        }
    }
}
