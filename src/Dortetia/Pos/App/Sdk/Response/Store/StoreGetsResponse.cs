/*
 * Holds a list of SdkStore beside the outcome. With only an empty constructor, the list stays null
 * until it is assigned.
 */
using System;
using System.Collections.Generic;
using Sdk = Dortetia.Pos.App.Sdk;
using Pres = Dortetia.Pos.App.Sdk.Response;
namespace Dortetia.Pos.App.Sdk.Response.Store
{
    [Serializable]
    public class StoreGetsResponse : ApiResponse
    {
        public StoreGetsResponse()
        {
        }

        public List<Sdk.Vo.SdkStore> SdkStores { get; set; }
    }
}
