/*
 * Returns a list of SdkCustomer with the outcome. The constructor stores the given list reference
 * itself, so null stays null and an empty list means no customers.
 */
using System;
using System.Collections.Generic;
using Sdk=Dortetia.Pos.App.Sdk;
using Dortetia.Pos.App.Sdk.Response;
namespace Dortetia.Pos.App.Sdk.Response.Customer
{
    [Serializable]
    public class CustomersGetResponse : ApiResponse
    {
        public CustomersGetResponse()
        {
        }

        public CustomersGetResponse(bool successed, string msg, List<Sdk.Vo.SdkCustomer> sdkCustomers)
            : base(successed,msg)
        {
            SdkCustomers = sdkCustomers;
        }
        
        public List<Sdk.Vo.SdkCustomer> SdkCustomers { get; set; }
    }
}
