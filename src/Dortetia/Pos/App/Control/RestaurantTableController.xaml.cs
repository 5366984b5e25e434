/*
 * WPF user control code-behind that only loads its XAML-declared layout and adds no logic.
 */
using System.Windows.Controls;

namespace Dortetia.Pos.App.Control
{
    public partial class RestaurantTableController : UserControl
    {
        public RestaurantTableController()
        {
            InitializeComponent();
        }
    }
}
