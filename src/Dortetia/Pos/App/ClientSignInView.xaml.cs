using System.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace Dortetia.Pos.App
{
    /// <summary>
    /// 收银员登录窗口: the cashier of the shift signs in here; the caller reads the signed-in cashier
    /// from the LoginViewModel in DataContext.
    /// </summary>
    public partial class ClientSignInView : MetroWindow
    {
        private LoginViewModel vm;

        public ClientSignInView()
        {
            InitializeComponent();
            vm = new LoginViewModel(DialogCoordinator.Instance);
            DataContext = vm;
            // IsEnabled follows the view model's IsOpen, so its change closes the window with
            // Successed as the dialog result.
            IsEnabledChanged += ClientSignInView_IsEnabledChanged;
        }

        private void ClientSignInView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (vm.IsOpen == false)
            {
                DialogResult = vm.Successed;
                Close();
            }
        }
    }
}
