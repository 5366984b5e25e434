using System;
using Dortetia.Pos.App.Sdk.Response.Misc;

namespace Dortetia.Pos.App.Sdk.Request.Misc
{
    /// <summary>
    /// 首次同步请求：按公司与设备序列号取店铺的全部资料
    /// </summary>
    [Serializable]
    public class SyncRequest : ApiRequest<SyncResponse>
    {
        public SyncRequest(string company, string devSerialNumber)
        {
            Company = company;
            DevSerialNumber = devSerialNumber;
        }

        public string Company { get; set; }
        public string DevSerialNumber { get; set; }
    }
}
