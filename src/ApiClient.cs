using log4net;
using System;
using System.IO;
using System.Net;
using System.Text;
using Dortetia.Pos.App.Sdk.Request;
using Dortetia.Pos.App.Sdk.Response;

/// <summary>
/// Api请求控制器
/// </summary>
internal sealed class ApiClient
{
	/// <summary>
	/// 日志文件
	/// </summary>
	private static ILog log = LogManager.GetLogger(typeof(ApiClient));

	/// <summary>
	/// URL前缀（程序设置 ApiUrlPrefix 未设时用此值）
	/// </summary>
	private static string urlPrefix = "http://api.example:3200/api";

	/// <summary>
	/// 物流服务器
	/// </summary>
	public static string SyncPath = AppConfigHelper.ReadSetting("SettingOne") ?? "";

	/// <summary>
	/// 电子商城服务器
	/// </summary>
	public static string SecondSyncPath = AppConfigHelper.ReadSetting("SettingTwo") ?? "";

	/// <summary>
	/// 平台
	/// </summary>
	public static string PayPath = AppConfigHelper.ReadSetting("SettingThree") ?? "";

	/// <summary>
	/// User-Agent
	/// </summary>
	public static string UserAgent = AppSession.GetInstance().appIdentifier + " " + AppSession.GetInstance().AppVersion;

	public ApiClient()
	{
	}

	/// <summary>
	/// Api请求入口函数
	/// </summary>
	/// <param name="url"></param>
	/// <param name="request"></param>
	/// <returns></returns>
	public static T SendRequest<T>(string url, ApiRequest<T> request) where T : ApiResponse
	{
		T result = default(T);
		// The caller's url is appended to the prefix as is, so it should start with "/". The prefix
		// is read from the program's settings on each call.
		url = (AppConfigHelper.ReadSetting("ApiUrlPrefix") ?? ApiClient.urlPrefix) + url;
		// The whole request object is serialized. The body length below is its UTF-8 byte count,
		// not its character count. For example, "é" is 1 character but 2 bytes.
		string obj = JsonHelper.SerializeJson(request);
		byte[] bytes = Encoding.UTF8.GetBytes(obj);
		HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
		httpWebRequest.UserAgent = ApiClient.UserAgent;
		httpWebRequest.ContentType = "application/json";
		// ContentLength must be set before GetRequestStream and must equal the bytes written, or
		// the write fails.
		httpWebRequest.ContentLength = (long)bytes.Length;
		httpWebRequest.Headers.Add("X-Requested-With", "com.example.posclient");
		httpWebRequest.Headers.Add("Connection", "keep-alive");
		// The current tick count is sent as the Cookie value, so it differs on every call.
		httpWebRequest.Headers.Add("Cookie", DateTime.Now.Ticks.ToString());
		httpWebRequest.Method = "POST";
		// Timeout is in milliseconds, so 60000 means 60 seconds for the request and response.
		httpWebRequest.Timeout = 60000;
		httpWebRequest.KeepAlive = true;
		HttpWebResponse httpWebResponse = null;
		Stream stream = null;
		Stream stream2 = null;
		string text = string.Empty;
		try
		{
			stream = httpWebRequest.GetRequestStream();
			stream.Write(bytes, 0, bytes.Length);
			// The request stream must be closed before GetResponse, or the request body is not
			// completed.
			stream.Close();
			httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
			stream2 = httpWebResponse.GetResponseStream();
			using (StreamReader streamReader = new StreamReader(stream2, Encoding.UTF8))
			{
				text = streamReader.ReadToEnd();
			}
			// Deserialization happens inside the try, so malformed JSON is logged and rethrown
			// like a network error.
			result = JsonHelper.DeserializeJson<T>(text);
		}
		catch (Exception value)
		{
			ApiClient.log.Error(value);
			// The error is logged here and rethrown to the caller. Callers never receive a
			// default(T) on failure.
			throw value;
		}
		finally
		{
			// Closing an already closed stream is allowed, so the double close on the success path
			// is harmless.
			if (stream != null)
			{
				stream.Close();
				stream.Dispose();
			}
			if (stream2 != null)
			{
				stream2.Close();
				stream2.Dispose();
			}
			if (httpWebResponse != null)
			{
				httpWebResponse.Close();
			}
			if (httpWebRequest != null)
			{
				// Abort runs even after a successful read and releases the connection despite
				// KeepAlive.
				httpWebRequest.Abort();
			}
		}
		return result;
	}
}
