/*
 * WPF user control whose code-behind only builds the layout declared in its paired XAML.
 */
using Dortetia.Pos.App.CacheData;
using Dortetia.Pos.App.Page;
using Dortetia.Pos.Library;
using System.Windows;
using System.Windows.Controls;

namespace Dortetia.Pos.App.Control
{
    public partial class PayMethodItemController : System.Windows.Controls.UserControl
    {
        public PayMethodItemController()
        {
            // Named XAML elements exist only after this call returns.
            InitializeComponent();
        }
    }
}
