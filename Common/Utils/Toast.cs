/*
 * Shows a message in a small topmost window, centered on screen, that does not take focus. A
 * DispatcherTimer on the calling thread closes the window after three seconds, so the call needs a
 * thread with a dispatcher, such as the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Common.Utils
{
    /// <summary>
    /// 几秒后自动关闭的提示
    /// </summary>
    public static class Toast
    {
        public static void Show(string message)
        {
            var window = new Window
            {
                Content = new TextBlock { Text = message, Margin = new Thickness(16) },
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStyle = WindowStyle.ToolWindow,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowActivated = false,
                Topmost = true
            };
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
            timer.Tick += (sender, e) =>
            {
                // Stopping first keeps the timer from ticking again against a window that is
                // already closed.
                timer.Stop();
                window.Close();
            };
            window.Show();
            timer.Start();
        }
    }
}
