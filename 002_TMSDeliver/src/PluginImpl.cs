/*
 * Plugs the self-pickup module into the host. When the host calls Started, it sets up the shared
 * Include.DataAccess.DataRequest with the logged-in account, the password and the server URL. It
 * then builds a self-pickup menu whose entries depend on the user's permissions. The view models
 * reach the server through that same DataRequest, so Started must run before any of their
 * commands. Init does nothing, and the menu is added only if at least one recognised permission is
 * present.
 */
using System.ComponentModel.Composition;
using PluginAPI;
using System.Collections.Generic;
using System;

namespace TMS.Deliver
{
    /// <summary>
    /// Exported through MEF under the contract name "IPlugin" with type IPlugin, which lets the
    /// host discover it by that name and type.
    /// </summary>
    [Export("IPlugin", typeof(IPlugin))]
    public class PluginImpl : IPlugin
    {
        public string Name
        {
            get { return ""; }
        }

        public int InitIndex
        {
            get { return 0; }
        }

        public void Init()
        {
        }

        public void Started()
        {
            Include.DataAccess.DataRequest = new Common.DataRequest();
            Include.DataAccess.DataRequest.Key = System.Windows.Application.Current.Properties["Account"].ToString();
            Include.DataAccess.DataRequest.Secret = System.Windows.Application.Current.Properties["Password"].ToString();
            Include.DataAccess.DataRequest.URL = System.Windows.Application.Current.FindResource("server.url") as String;

            IList<Menu> menus = PluginAPI.Environment.Menus;
            // Permissions arrive as one comma-separated string. Each entry is compared exactly, so
            // spaces around a name stop it from matching.
            string[] permissions = System.Windows.Application.Current.Properties["Permission"].ToString().Split(',');

            Menu menu = new Menu();
            menu.Name = Include.Language.Get("Lang.SelfPickupManagement");

            Menu pickUpMenu = new Menu();
            Menu sendCodeMenu = new Menu();
            int itemCount = 0;
            foreach (string p in permissions)
            {
                if (p == "W_PickUpTheParcel")
                {
                    pickUpMenu.Name = Include.Language.Get("Lang.PickupCode");
                    pickUpMenu.Runner = new Runner { Link = "pack://application:,,,/TMS.Deliver;component/Views/PickUpTheParcelPage.xaml" };
                    menu.Items.Add(pickUpMenu);
                    itemCount++;
                }
                if (p == "W_SendTakeACode")
                {
                    sendCodeMenu.Name = Include.Language.Get("Lang.PickupCodeSent");
                    sendCodeMenu.Runner = new Runner { Link = "pack://application:,,,/TMS.Deliver;component/Views/SendTakeACodePage.xaml" };
                    menu.Items.Add(sendCodeMenu);
                    itemCount++;
                }
            }
            if (itemCount > 0)
            {
                menus.Add(menu);
            }
        }

    }


}
