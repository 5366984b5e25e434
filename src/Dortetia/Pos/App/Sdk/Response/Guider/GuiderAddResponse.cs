/*
 * Outcome-only response whose two-argument constructor passes the success flag and message to
 * ApiResponse.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.Guider
{
    [Serializable]
    public class GuiderAddResponse : ApiResponse
    {
        public GuiderAddResponse()
        {
        }

        public GuiderAddResponse(bool successed, string msg):base(successed,msg)
        {
        }

    }
}
