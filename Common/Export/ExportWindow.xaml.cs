/*
 * Window that creates a fresh ExportViewModel as its DataContext, whose DataSouce and Columns must
 * be filled through that DataContext.
 */
using System.Windows;

namespace Common.Export
{
    /// <summary>
    /// 导出窗口
    /// </summary>
    public partial class ExportWindow : Window
    {
        public ExportWindow()
        {
            InitializeComponent();
            DataContext = new ExportViewModel();
        }
    }
}
