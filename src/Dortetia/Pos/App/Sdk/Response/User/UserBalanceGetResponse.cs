/*
 * Reports a decimal Balance with the outcome. There is no parameterless constructor, so each
 * instance starts from a success flag, and Balance stays 0 unless it is given.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.User
{
    [Serializable]
    public class UserBalanceGetResponse : ApiResponse
    {
        public UserBalanceGetResponse(bool successed):base(successed)
        {
            
        }

        public UserBalanceGetResponse(bool successed, string msg):base(successed,msg)
        {
        }

        public UserBalanceGetResponse(bool successed, string msg, decimal balance):base(successed,msg)
        {
            Balance = balance;
        }

        public decimal Balance { get; set; }
    }
}
