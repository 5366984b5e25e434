/*
 * A modal prompt that shows a question above a text box and returns the typed text through Answer
 * after OK sets DialogResult to true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace Dortetia.Pos.App.Control
{
    /// <summary>
    /// UserInputDialog.xaml 的交互逻辑
    /// </summary>
    public partial class UserInputDialog : MetroWindow
    {
        public UserInputDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// defaultAnswer prefills the box. It is selected on first render, so typing replaces it.
        /// </summary>
        public UserInputDialog(string title, string question, string defaultAnswer="")
        {
            InitializeComponent();
            Title = title;
            questionLabel.Content = question;
            answerBox.Text = defaultAnswer;
            
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // In WPF, setting DialogResult on a window opened with ShowDialog also closes it.
            DialogResult = true;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            answerBox.SelectAll();
            answerBox.Focus();
        }

        public string Answer
        {
            // Returns the box's text as it is at the time of reading, untrimmed.
            get { return answerBox.Text; }
        }
    }
}
