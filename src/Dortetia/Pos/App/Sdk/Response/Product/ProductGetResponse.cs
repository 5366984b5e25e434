/*
 * Adds one SdkProduct to the outcome, which is null until assigned because only the empty
 * constructor exists.
 */
using System;
using Sdk = Dortetia.Pos.App.Sdk;

using Pres = Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.Product
{
    [Serializable]
    public class ProductGetResponse : ApiResponse
    {
        public ProductGetResponse()
        {

        }

        public Sdk.Vo.SdkProduct SdkProduct { get; set; }
    }
}
