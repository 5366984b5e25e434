/*
 * Outcome plus an SdkRechargeLog. The two-argument constructor sets only Successed and Msg,
 * leaving SdkRechargeLog null for the caller to assign.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

using Pres = Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.RechargeLog
{
    [Serializable]
    public class RechargeLogAddResponse : ApiResponse
    {
        public RechargeLogAddResponse()
        {
        }

        public RechargeLogAddResponse(bool successed,string msg):base(successed,msg)
        {
           
        }

        public Sdk.Vo.SdkRechargeLog SdkRechargeLog { get; set; }
    }
}
