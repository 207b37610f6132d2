/*
 * A label whose integer NumberType is held in a dependency property so it can be bound. Each time
 * the mouse button is released on the label, it steps to the next of five values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TMS.Deliver.Include
{
    /// <summary>
    /// 点击切换编号类型的标签
    /// </summary>
    public partial class NumberLabel : Label
    {
        public NumberLabel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 编号类型
        /// </summary>
        public int NumberType
        {
            get { return (int)GetValue(NumberTypeProperty); }
            set { SetValue(NumberTypeProperty, value); }
        }

        /// <summary>
        /// Registered with default 0, so a new label starts at the first type.
        /// </summary>
        public static readonly DependencyProperty NumberTypeProperty =
            DependencyProperty.Register("NumberType", typeof(int), typeof(NumberLabel), new PropertyMetadata(0));

        /// <summary>
        /// 点击时切换到下一个编号类型
        /// </summary>
        private void Label_MouseUp(object sender = null, MouseButtonEventArgs e = null)
        {
            // Cycles 0→1→2→3→4→0, so at 4 a click returns it to 0. A value outside 0–4, such as
            // one set through a binding, matches no case and stays unchanged, so clicks then have
            // no effect.
            switch (NumberType)
            {
                case 0:
                    NumberType = 1;
                    break;
                case 1:
                    NumberType = 2;
                    break;
                case 2:
                    NumberType = 3;
                    break;
                case 3:
                    NumberType = 4;
                    break;
                case 4:
                    NumberType = 0;
                    break;
            }
        }
    }
}
