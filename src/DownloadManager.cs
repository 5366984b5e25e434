using System;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using log4net;

/// <summary>
/// 新版本安装包下载管理。One package at a time is downloaded on a background task into the
/// "download" folder beside the program, under the hash of its address.
/// </summary>
internal sealed class DownloadManager
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(DownloadManager));

    private static DownloadManager instance;

    private string packageHash;
    private string packageUrl;
    private string packageVersion;
    private CancellationTokenSource cancellation;
    private Task downloadTask;

    private DownloadManager()
    {
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static DownloadManager GetInstance()
    {
        if (instance == null)
        {
            instance = new DownloadManager();
        }
        return instance;
    }

    /// <summary>
    /// True while a download is still running.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsDownloadPackage()
    {
        return downloadTask != null && !downloadTask.IsCompleted;
    }

    /// <summary>
    /// Cancels the running download and waits until it has stopped.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ForceStopDownload()
    {
        if (cancellation != null)
        {
            cancellation.Cancel();
        }
        if (downloadTask != null)
        {
            try
            {
                downloadTask.Wait();
            }
            catch (AggregateException)
            {
            }
        }
    }

    /// <summary>
    /// Chooses the package that StartDownload fetches.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SwitchDownloadPackage(string hash, string url, string version)
    {
        packageHash = hash;
        packageUrl = url;
        packageVersion = version;
    }

    /// <summary>
    /// MD5 of the address in lower-case hex, used as the package's file name.
    /// </summary>
    public string GetHashValue(string url)
    {
        using (MD5 md5 = MD5.Create())
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(url ?? string.Empty)))
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void StartDownload()
    {
        cancellation = new CancellationTokenSource();
        string url = packageUrl;
        string version = packageVersion;
        string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "download", packageHash + Path.GetExtension(new Uri(url).AbsolutePath));
        CancellationToken token = cancellation.Token;
        downloadTask = Task.Run(() => Download(url, version, path, token));
    }

    /// <summary>
    /// The package is written to a ".part" file first, so only a complete download carries the
    /// final name; a failed or cancelled one is removed.
    /// </summary>
    private static async Task Download(string url, string version, string path, CancellationToken token)
    {
        string partPath = path + ".part";
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (HttpClient client = new HttpClient())
            using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token))
            {
                response.EnsureSuccessStatusCode();
                using (Stream input = await response.Content.ReadAsStreamAsync(token))
                using (FileStream output = File.Create(partPath))
                {
                    await input.CopyToAsync(output, token);
                }
            }
            File.Move(partPath, path, true);
            logger.Info("下载完成: " + version + " " + path);
        }
        catch (Exception ex)
        {
            logger.Error(ex);
            if (File.Exists(partPath))
            {
                File.Delete(partPath);
            }
        }
    }
}
