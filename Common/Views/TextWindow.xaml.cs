/*
 * Text is a plain property over the textBox from the XAML, not a dependency property, so it cannot
 * be a binding target.
 */
using System.Windows;

namespace Common.Views
{
    /// <summary>
    /// 显示只读文本
    /// </summary>
    public partial class TextWindow : Window
    {
        public TextWindow()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }
    }
}
