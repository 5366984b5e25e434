/*
 * Bundles one SdkTicket with the account's username and password, typed through its ApiRequest
 * base to TicketAddResponse.
 */
using System;

using Dortetia.Pos.App.Sdk.Vo;
using Dortetia.Pos.App.Sdk.Response.Ticket;

namespace Dortetia.Pos.App.Sdk.Request.Ticket
{
    [Serializable]
    public class TicketAddRequest : ApiRequest<TicketAddResponse>
    {
        public TicketAddRequest()
        {
        }

        /// <summary>
        /// Sets all three properties in one step; nothing is checked, so null arguments pass
        /// through unchanged.
        /// </summary>
        public TicketAddRequest(string username, string password, Sdk.Vo.SdkTicket sdkTicket)
        {
            Username = username;
            Password = password;

            SdkTicket = sdkTicket;
        }

        public string Username { get; set; }
        public string Password { get; set; }

        public Sdk.Vo.SdkTicket SdkTicket { get; set; }
    }
}
