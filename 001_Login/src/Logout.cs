using PluginAPI;
using System.ComponentModel.Composition;
using System.Windows;

namespace Login
{
    [Export("IPlugin", typeof(IPlugin))]
    public class Logout : IPlugin
    {
        public string Name => "退出登录";

        public int InitIndex => 100;

        public void Init()
        {
        }

        public void Started()
        {
            Menu menu = new Menu();
            menu.Name = global::Login.Data.Language.Get("Lang.DropOut");
            menu.Runner = new Runner()
            {
                Action = new System.Action(DoLogout)
            };
            PluginAPI.Environment.Menus.Add(menu);
        }

        void DoLogout()
        {
            MessageBoxResult result = MessageBox.Show(global::Login.Data.Language.Get("Lang.Alert.AreYouSure", "Lang.DropOut"), global::Login.Data.Language.Get("Lang.Title.Alert"), MessageBoxButton.OKCancel, MessageBoxImage.Question);
            if (result == MessageBoxResult.OK)
            {
                Application.Current.Shutdown();
            }
        }
    }
}
