/*
 * Carries only the inherited Successed and Msg, with no extra data.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.Customer
{
    [Serializable]
    public class CustomerUpdateResponse : ApiResponse
    {
        public CustomerUpdateResponse()
        {
        }
    }
}
