/*
 * Adds one SdkGuider to the outcome. The three-argument constructor has the base set Successed and
 * Msg first, then stores the guider as given.
 */
using System;
using Sdk = Dortetia.Pos.App.Sdk;

using Pres = Dortetia.Pos.App.Sdk.Response;
namespace Dortetia.Pos.App.Sdk.Response.Guider
{
    [Serializable]
    public class GuiderGetResponse : ApiResponse
    {
        public GuiderGetResponse()
        {
        }

        public GuiderGetResponse(bool successed, string msg, Sdk.Vo.SdkGuider sdkGuider)
            : base(successed, msg)
        {
            SdkGuider = sdkGuider;
        }
        
        public Sdk.Vo.SdkGuider SdkGuider { get; set; }
    }
}
