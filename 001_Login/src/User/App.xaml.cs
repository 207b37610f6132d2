using System.Windows;

namespace User
{
    public partial class App : Application
    {
    }
}
