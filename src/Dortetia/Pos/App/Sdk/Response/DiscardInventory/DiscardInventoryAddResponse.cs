/*
 * Outcome-only response whose two-argument constructor passes the flag and message straight to
 * ApiResponse. The empty constructor leaves Successed false.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.DiscardInventory
{
    [Serializable]
    public class DiscardInventoryAddResponse : ApiResponse
    {
        public DiscardInventoryAddResponse()
        {
        }

        public DiscardInventoryAddResponse(bool successed, string msg) : base(successed, msg)
        {
        }
    }
}
