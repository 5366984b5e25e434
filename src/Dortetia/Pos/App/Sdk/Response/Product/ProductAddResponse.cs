/*
 * Adds no members; the success flag and message come through the two-argument constructor or the
 * base setters.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.Product
{
    [Serializable]
    public class ProductAddResponse : ApiResponse
    {
        public ProductAddResponse()
        {
        }

        public ProductAddResponse(bool successed, string msg):base(successed,msg)
        {
        }

    }
}
