/// <summary>
/// プログラムのメインエントリポイント
/// </summary>
internal sealed class Program
{
    /// <summary>
    /// 、メインエントリポイントが、プログラムを起動します
    /// </summary>
    /// <param name="args">コマンドライン文字列</param>
    [System.STAThread()]
    public static void Main(string[] args)
    {
        // Startup is handed to AppHost; the STAThread attribute on Main is required for WPF's
        // single-threaded UI.
        AppHost app = new AppHost();
        app.Run(args);
    }
}
