/*
 * Names one ticket by TicketId with a reverse time, remark and cashier id plus credentials. Only
 * the empty constructor exists, so each property is set one by one, and ReverseTime is a plain
 * string with no format enforced.
 */
using System;
using Dortetia.Pos.App.Sdk.Response.Ticket;

namespace Dortetia.Pos.App.Sdk.Request.Ticket
{
    [Serializable]
    public class TicketReverseRequest : ApiRequest<TicketReverseResponse>
    {
        public TicketReverseRequest()
        {

        }
        
        public string Username { get; set; }
        public string Password { get; set; }

        public long TicketId { get; set; }
        public string ReverseTime { get; set; }
        public string ReverseRemark { get; set; }
        public long ReverseCashierId { get; set; }
    }
}
