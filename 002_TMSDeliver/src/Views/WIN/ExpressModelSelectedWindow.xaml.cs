/*
 * Window code-behind with no state of its own: once the window has loaded, it runs the
 * LoadedCommand of the ExpressModelSelectedViewModel set as its DataContext, passing no parameter.
 */
using System.Windows;
using TMS.Deliver.ViewModels;

namespace TMS.Deliver.Views.WIN
{
    /// <summary>
    /// 承运商选择窗口
    /// </summary>
    public partial class ExpressModelSelectedWindow : Window
    {
        public ExpressModelSelectedWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            (DataContext as ExpressModelSelectedViewModel).LoadedCommand.Execute(null);
        }
    }
}
