/*
 * Code-behind for SendTakeACodePage, whose constructor only loads the markup-defined UI through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace TMS.Deliver.Views
{
    /// <summary>
    /// SendTakeACodePage.xaml 的交互逻辑
    /// </summary>
    public partial class SendTakeACodePage : Page
    {
        public SendTakeACodePage()
        {
            InitializeComponent();
        }
    }
}
