/*
 * Outcome-only response whose two-argument constructor forwards the flag and message to
 * ApiResponse.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.Pay
{
    [Serializable]
    public class PayResponse : ApiResponse
    {
        public PayResponse()
        {
        }

        public PayResponse(bool successed, string msg):base(successed,msg)
        {
        }

    }
}
