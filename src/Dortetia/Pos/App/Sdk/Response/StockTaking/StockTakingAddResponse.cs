/*
 * Outcome-only reply whose two-argument constructor forwards its flag and message to ApiResponse
 * unchanged.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.StockTaking
{
    [Serializable]
    public class StockTakingAddResponse : ApiResponse
    {
        public StockTakingAddResponse()
        {
        }

        public StockTakingAddResponse(bool successed, string msg):base(successed,msg)
        {
            
        }
    }
}
