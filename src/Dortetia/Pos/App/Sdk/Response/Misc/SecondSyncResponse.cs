/*
 * Sync reply holding a Datetime string and an SdkSecondSync. The one-argument constructor chains
 * to the two-argument one with string.Empty, so Msg comes out empty rather than null.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.Misc
{
    [Serializable]
    public class SecondSyncResponse : ApiResponse
    {
        public SecondSyncResponse()
        {
        }

        public SecondSyncResponse(bool successed) : this(successed, string.Empty)
        {
        }

        public SecondSyncResponse(bool successed, string msg)
            : base(successed, msg)
        {
        }

        public string Datetime { get; set; }
        public Sdk.Vo.SdkSecondSync SdkSecondSync { get; set; }
    }
}
