/*
 * Holds the returned list of SdkCustomerCategory beside the outcome. There is no filling
 * constructor, so the list is null until it is assigned.
 */
using System;
using Sdk = Dortetia.Pos.App.Sdk;
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.CustomerCategory
{
    [Serializable]
    public class CustomerCategoriesGetResponse : ApiResponse
    {
        public CustomerCategoriesGetResponse()
        {
        }

        public List<Sdk.Vo.SdkCustomerCategory> SdkCustomerCategories { get; set; }
    }
}
