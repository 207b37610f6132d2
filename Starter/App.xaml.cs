/*
 * Starts the host. MEF composes every assembly in the program folder, the ScanWeight exports are
 * stored in Global, and the export named ILogin checks the login. Only when its callback reports
 * success do the IPlugin exports run, with every Init in InitIndex order before any Started, and
 * then the main window opens.
 */
using GalviLor;
using PluginAPI;
using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;

namespace Starter
{
    /// <summary>
    /// 宿主：加载程序目录下的插件，登录成功后初始化插件并打开主窗口
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var container = new CompositionContainer(new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory));
            Global.ScanWeightData = container.GetExportedValues<ScanWeight>().ToList();
            // GetExportedValue throws unless exactly one export named ILogin exists.
            container.GetExportedValue<ILogin>("ILogin").Check(success =>
            {
                if (!success)
                {
                    return;
                }
                // OrderBy is stable, so plugins with equal InitIndex keep the order MEF returned
                // them in.
                var plugins = container.GetExportedValues<IPlugin>("IPlugin").OrderBy(p => p.InitIndex).ToList();
                foreach (var plugin in plugins)
                {
                    plugin.Init();
                }
                foreach (var plugin in plugins)
                {
                    plugin.Started();
                }
                new MainWindow().Show();
            });
        }
    }
}
