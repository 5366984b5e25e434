using System;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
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
        // The local database is encrypted: System.Data.SQLite imports "e_sqlite3", which has no
        // codec, so that name loads sqlite3mc (SQLite3 Multiple Ciphers) before anything opens it.
        NativeLibrary.SetDllImportResolver(typeof(SQLiteConnection).Assembly, (name, assembly, path) =>
            name == "e_sqlite3" ? NativeLibrary.Load("sqlite3mc", assembly, path) : IntPtr.Zero);
        // The logging configuration ships beside the program.
        XmlConfigurator.Configure(LogManager.GetRepository(Assembly.GetEntryAssembly()), new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config")));
        Application application = new Application();
        DispatcherHelper.Initialize();
        application.Run(new MainWindow());
    }
}
