using System;
using System.IO;
using System.Reflection;
using System.Windows;
using GalaSoft.MvvmLight.Threading;
using log4net;
using log4net.Config;

/// <summary>
/// 应用程序宿主：配置日志，创建 WPF 应用并运行主窗口
/// </summary>
internal sealed class AppHost
{
    public void Run(string[] args)
    {
        // The logging configuration ships beside the program.
        XmlConfigurator.Configure(LogManager.GetRepository(Assembly.GetEntryAssembly()), new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config")));
        Application application = new Application();
        DispatcherHelper.Initialize();
        application.Run(new MainWindow());
    }
}
