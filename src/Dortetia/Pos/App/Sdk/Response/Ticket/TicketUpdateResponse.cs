/*
 * Adds nothing to ApiResponse; only the inherited flag and message are returned.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.Ticket
{
    [Serializable]
    public class TicketUpdateResponse : ApiResponse
    {
        public TicketUpdateResponse()
        {

        }
    }
}
