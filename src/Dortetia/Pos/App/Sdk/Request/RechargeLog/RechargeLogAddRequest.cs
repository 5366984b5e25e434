/*
 * Request that submits one SdkRechargeLog record with account credentials, tied through ApiRequest
 * to a RechargeLogAddResponse; it can be built empty and filled in, or built in one call with all
 * three values.
 */
using System;
using Dortetia.Pos.App.Sdk.Response.RechargeLog;
using Dortetia.Pos.App.Sdk.Vo;

namespace Dortetia.Pos.App.Sdk.Request.RechargeLog
{
    /// <summary>
    /// 储值记录的请求类
    /// </summary>
    [Serializable]
    public class RechargeLogAddRequest : ApiRequest<RechargeLogAddResponse>
    {
        #region 构造函数

        public RechargeLogAddRequest()
        {
        }

        /// <summary>
        /// Copies the arguments into the properties with no null checks.
        /// </summary>
        public RechargeLogAddRequest(string username, string password, SdkRechargeLog sdkRechargeLog)
        {
            Username = username;
            Password = password;
            SdkRechargeLog = sdkRechargeLog;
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

        public SdkRechargeLog SdkRechargeLog
        {
            get;
            set;
        }
        #endregion
    }
}
