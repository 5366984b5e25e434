/*
 * Returns a list of SdkGuider with the outcome. The constructor keeps the list reference passed
 * in, so later edits to that list show through SdkGuiders.
 */
using System;
using Sdk=Dortetia.Pos.App.Sdk;
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.Guider
{
    [Serializable]
    public class GuidersGetResponse : ApiResponse
    {
        public GuidersGetResponse()
        {
        }

        public GuidersGetResponse(bool successed, string msg, List<Sdk.Vo.SdkGuider> sdkGuiders)
            : base(successed,msg)
        {
            SdkGuiders = sdkGuiders;
        }
        
        public List<Sdk.Vo.SdkGuider> SdkGuiders { get; set; }
    }
}
