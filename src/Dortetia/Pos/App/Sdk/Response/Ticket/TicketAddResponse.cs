/*
 * Adds a nullable TicketId, so a reply without an id reads null rather than 0.
 */
using System;
using Sdk = Dortetia.Pos.App.Sdk;
using Dortetia.Pos.App.Sdk.Response;
namespace Dortetia.Pos.App.Sdk.Response.Ticket
{
    [Serializable]
    public class TicketAddResponse : ApiResponse
    {
        public TicketAddResponse()
        {

        }
        
        public long? TicketId { get; set; }
    }
}
