/*
 * Code-behind for a WPF page that only builds the content its XAML defines and adds no logic.
 */
using System.Windows.Controls;

namespace TMS.Deliver.Views
{
    /// <summary>
    /// PickUpTheParcelPage.xaml 的交互逻辑
    /// </summary>
    public partial class PickUpTheParcelPage : Page
    {
        public PickUpTheParcelPage()
        {
            InitializeComponent();
        }
    }
}
