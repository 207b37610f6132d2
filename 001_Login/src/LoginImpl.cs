/*
 * Exported through MEF as ILogin. Check shows the login window and reports its IsSuccess flag
 * through the callback once the window closes. It shuts the application down after a failed or
 * abandoned login.
 */
using PluginAPI;
using System;
using System.ComponentModel.Composition;
using System.Windows;

namespace Login
{
    [Export("ILogin", typeof(ILogin))]
    public class LoginImpl : ILogin
    {
        public void Check(Action<bool> cb)
        {
            LoginWindow win = new LoginWindow();
            win.Show();
            win.Closed += (sender, e) => 
            {
                if (win.IsSuccess)
                {
                    cb(true);
                }
                else
                {
                    cb(false);
                    Application.Current.Shutdown();
                }
            };
        }
    }
}
