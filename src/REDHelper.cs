/*
 * Reads the value of a response header named LocalAddress from a remote host, trying a configured
 * host first and a second fixed host when the first gives nothing; failures end in an empty string
 * rather than an exception.
 */
using System;
using System.Windows;
using System.Net;

sealed class REDHelper
{
    public REDHelper()
    { }

    public static String FetchServerDate()
    {

        // The first host is read from the program's settings, defaulting to the code's own address.
        String local = REDHelper.FetchDateHeader(AppConfigHelper.ReadSetting("ServerDateHost") ?? "http://203.0.113.37/");
        // Null, empty or whitespace from the first host triggers the fallback, whose result is
        // returned even if it is also empty.
        if (String.IsNullOrWhiteSpace(local))
        {
            local = REDHelper.FetchDateHeader("http://pv.sohu.com/");
        }
        return local;
    }
    public static String FetchDateHeader(String hostUrl)
    {

        WebRequest webRequest = null;
        WebHeaderCollection headView;
        WebResponse webResponse = null;
        headView = null;

        String ipAddress = String.Empty;
        try
        {
            //将客户端请求URL传给webRequesst     
            webRequest = WebRequest.Create(hostUrl);
            //设置访问超时时间为2000毫秒
            webRequest.Timeout = 2000;
            webRequest.Credentials = CredentialCache.DefaultCredentials;
            //获取服务器返回数据
            webResponse = webRequest.GetResponse();
            //将返回分装在信息头对象中
            headView = webResponse.Headers;
            foreach (String s in headView.AllKeys)
            {
                // Only a header named exactly LocalAddress is taken; without it the result stays
                // empty.
                if (s == "LocalAddress")
                {
                    ipAddress = headView[s];
                }
            }
            return ipAddress;

        }
        catch (Exception)
        {
            // Timeouts, unreachable hosts and HTTP error statuses, which GetResponse raises as
            // WebException, all return the empty string here.
            return ipAddress;
        }
        finally
        {
            if (webRequest != null)
            {
                webRequest.Abort();
            }
            if (webResponse != null)
            {
                webResponse.Close();
            }
            if (headView != null)
            {
                headView.Clear();
            }

        }



    }


}
