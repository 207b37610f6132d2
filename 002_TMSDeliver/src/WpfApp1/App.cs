using System.Windows;

namespace WpfApp1
{
    /// <summary>
    /// 应用程序类
    /// </summary>
    public class App : Application
    {
    }
}
