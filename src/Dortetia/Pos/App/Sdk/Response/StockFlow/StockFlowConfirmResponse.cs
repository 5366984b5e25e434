/*
 * Adds no members. With the empty constructor, Successed is false and Msg is null until they are
 * set.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.StockFlow
{
    [Serializable]
    public class StockFlowConfirmResponse : ApiResponse
    {
        public StockFlowConfirmResponse()
        {
        }

        public StockFlowConfirmResponse(bool successed, string msg) : base(successed, msg)
        {
        }
    }
}
