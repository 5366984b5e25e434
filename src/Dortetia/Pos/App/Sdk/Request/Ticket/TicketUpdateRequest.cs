/*
 * Holds a full SdkTicket plus credentials, typed to TicketUpdateResponse. With only an empty
 * constructor, callers set all three properties themselves.
 */
using System;
using Dortetia.Pos.App.Sdk.Response.Ticket;

namespace Dortetia.Pos.App.Sdk.Request.Ticket
{
    [Serializable]
    public class TicketUpdateRequest : ApiRequest<TicketUpdateResponse>
    {
        public TicketUpdateRequest()
        {

        }

        public string Username { get; set; }
        public string Password { get; set; }

        public Sdk.Vo.SdkTicket SdkTicket { get; set; }
    }
}
