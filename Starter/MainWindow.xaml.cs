/*
 * The main host window binds its menu to the plugins' shared menu list. A click runs the clicked
 * entry's Action, or else navigates the frame to its Link, and closing the window shuts the
 * application down.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Starter
{
    /// <summary>
    /// 主窗口：插件菜单与页面
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            menu.ItemsSource = PluginAPI.Environment.Menus;
        }

        private void Menu_Click(object sender, RoutedEventArgs e)
        {
            // The click is routed from any nested MenuItem, whose DataContext is the bound Menu.
            // Any missing link in this chain gives a null runner, and nothing happens.
            var runner = ((e.OriginalSource as MenuItem)?.DataContext as PluginAPI.Menu)?.Runner;
            if (runner?.Action != null)
            {
                runner.Action();
            }
            else if (runner?.Link != null)
            {
                frame.Navigate(new Uri(runner.Link));
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // This ends the application even if other windows are still open.
            Application.Current.Shutdown();
        }
    }
}
