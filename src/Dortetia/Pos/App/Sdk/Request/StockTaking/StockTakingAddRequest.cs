/*
 * Carries a stock-taking record and the account's username and password as one serializable
 * request, typed through its ApiRequest base to StockTakingAddResponse. The parameterless
 * constructor leaves all three properties null until they are set.
 */
using System;

using Dortetia.Pos.App.Sdk.Vo;
using Dortetia.Pos.App.Sdk.Response.StockTaking;

namespace Dortetia.Pos.App.Sdk.Request.StockTaking
{
    [Serializable]
    public class StockTakingAddRequest : ApiRequest<StockTakingAddResponse>
    {
        public StockTakingAddRequest()
        {
        }

        public StockTakingAddRequest(string username, string password, Sdk.Vo.SdkStockTaking sdkStockTaking)
        {
            Username = username;
            Password = password;

            SdkStockTaking = sdkStockTaking;
        }

        public string Username { get; set; }
        public string Password { get; set; }

        public Sdk.Vo.SdkStockTaking SdkStockTaking { get; set; }
    }
}
