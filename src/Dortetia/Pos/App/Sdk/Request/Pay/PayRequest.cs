/*
 * Carries an SdkPayLog with account credentials, bound through ApiRequest to a PayResponse;
 * callers fill it either through the three-argument constructor or by setting the properties after
 * using the parameterless one.
 */
using Dortetia.Pos.App.Sdk.Response.Pay;
using Dortetia.Pos.App.Sdk.Vo;

namespace Dortetia.Pos.App.Sdk.Request.Pay
{
    /// <summary>
    /// 上传账户统计明细请求类。
    /// </summary>
    [System.Serializable]
    public class PayRequest : ApiRequest<PayResponse>
    {
        /// <summary>
        /// The parameterless constructor leaves every property null.
        /// </summary>
        public PayRequest()
        {
        }

        #region 构造函数
        public PayRequest(string username, string password, SdkPayLog sdkPayLog)
		{
            Username = username;
			Password = password;
            SdkPayLog = sdkPayLog;
		}
        #endregion

        #region 公共属性

        public string Username
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        public SdkPayLog SdkPayLog
        {
            get;
            set;
        }
        #endregion
    }
}
