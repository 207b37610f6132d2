/*
 * Exported through MEF as an IPlugin. Started adds a menu entry labelled with the localized
 * "Lang.DropOut" text. Its runner asks for confirmation and shuts down the whole application when
 * the user clicks OK.
 */
using Login.Data;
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
            menu.Name = Language.Get("Lang.DropOut");
            menu.Runner = new Runner()
            {
                Action = DoLogout
            };
            PluginAPI.Environment.Menus.Add(menu);
        }

        void DoLogout()
        {
            // The prompt fills the "are you sure" message with the same drop-out key; Cancel
            // leaves the application running.
            MessageBoxResult result = MessageBox.Show(Language.Get("Lang.Alert.AreYouSure", "Lang.DropOut"), Language.Get("Lang.Title.Alert"), MessageBoxButton.OKCancel, MessageBoxImage.Question);
            if (result == MessageBoxResult.OK)
            {
                Application.Current.Shutdown();
            }
        }
    }
}
