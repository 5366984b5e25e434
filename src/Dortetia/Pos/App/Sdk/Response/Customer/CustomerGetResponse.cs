/*
 * Adds a single SdkCustomer to the base outcome. The three-argument constructor sets Successed and
 * Msg through the base before it stores the customer.
 */
using System;
using Sdk = Dortetia.Pos.App.Sdk;

using Pres = Dortetia.Pos.App.Sdk.Response;
namespace Dortetia.Pos.App.Sdk.Response.Customer
{
    [Serializable]
    public class CustomerGetResponse : ApiResponse
    {
        public CustomerGetResponse()
        {
        }

        public CustomerGetResponse(bool successed, string msg,Sdk.Vo.SdkCustomer sdkCustomer)
            : base(successed, msg)
        {
            SdkCustomer = sdkCustomer;
        }
        
        public Sdk.Vo.SdkCustomer SdkCustomer { get; set; }
    }
}
