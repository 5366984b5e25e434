/*
 * Internal sealed, outcome-only reply whose two-argument constructor hands the flag and message to
 * ApiResponse unchanged.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.PassProduct
{
    [Serializable]
    internal sealed class PassProductConsumeResponse : ApiResponse
    {
        public PassProductConsumeResponse()
        {
        }

        public PassProductConsumeResponse(bool successed, string msg) : base(successed, msg)
        {
        }
    }
}
