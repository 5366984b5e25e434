/*
 * Outcome-only response whose two-argument constructor forwards the success flag and message to
 * ApiResponse.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.Customer
{
    [Serializable]
    public class CustomerAddResponse : ApiResponse
    {
        public CustomerAddResponse()
        {
        }

        public CustomerAddResponse(bool successed, string msg):base(successed,msg)
        {
        }

    }
}
