using System.Windows.Controls;

namespace Common.Controls
{
    /// <summary>
    /// 页头按钮
    /// </summary>
    public class HeaderButton : Button
    {
    }
}
