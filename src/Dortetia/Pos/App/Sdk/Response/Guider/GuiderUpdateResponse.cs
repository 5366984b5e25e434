/*
 * Outcome-only response whose two-argument constructor hands the flag and message unchanged to
 * ApiResponse.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.Guider
{
    [Serializable]
    public class GuiderUpdateResponse : ApiResponse
    {
        public GuiderUpdateResponse()
        {
        }

        public GuiderUpdateResponse(bool successed, string msg)
            : base(successed, msg)
        {
        }
    }
}
