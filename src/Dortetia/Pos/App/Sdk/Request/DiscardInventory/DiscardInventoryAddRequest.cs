using System;
using Dortetia.Pos.App.Sdk.Response.DiscardInventory;
using Dortetia.Pos.App.Sdk.Vo;

namespace Dortetia.Pos.App.Sdk.Request.DiscardInventory
{
    /// <summary>
    /// 新增报损单
    /// </summary>
    [Serializable]
    public class DiscardInventoryAddRequest : ApiRequest<DiscardInventoryAddResponse>
    {
        public DiscardInventoryAddRequest(string username, string password, SdkDiscardInventory sdkDiscardInventory)
        {
            Username = username;
            Password = password;
            SdkDiscardInventory = sdkDiscardInventory;
        }

        public string Username { get; set; }
        public string Password { get; set; }
        public SdkDiscardInventory SdkDiscardInventory { get; set; }
    }
}
