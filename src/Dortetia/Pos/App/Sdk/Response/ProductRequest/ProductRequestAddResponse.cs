/*
 * Adds nothing to ApiResponse, so the outcome rests on Successed and Msg alone.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.ProductRequest
{
    [Serializable]
    public class ProductRequestAddResponse : ApiResponse
    {
        public ProductRequestAddResponse()
        {
        }
    }
}
