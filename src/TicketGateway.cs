/*
 * Sends sale tickets to a remote POS service through one shared TicketGateway instance. Add,
 * update and reverse each read the username and password from the session, build their request and
 * post it with ApiClient to a fixed route. Add and update send the whole ticket converted by
 * SdkTicketMapper, while reverse sends only the id and reversal fields. An ApiException is logged
 * and rethrown as DataAccessException.
 */
using App.Customers;
using System.Runtime.CompilerServices;
using Dortetia.Pos.App.Sdk.Request.Ticket;
using Dortetia.Pos.App.Sdk.Response.Ticket;
using Dortetia.Pos.App.Sdk.Vo;

sealed class TicketGateway : ServiceBase2
{
    private static TicketGateway instance;

    /// <summary>
    /// Captured once in the constructor. Credentials are read from it on every call, so a changed
    /// Username or Password applies to the next request.
    /// </summary>
    private AppSession setting;

    private TicketGateway()
    {
        this.setting = AppSession.GetInstance();
    }

    /// <summary>
    /// On a static method this locks on the type, so two threads cannot both see null and create
    /// separate gateways.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static TicketGateway Instance()
    {
        if (instance == null)
        {
            instance = new TicketGateway();
        }
        return instance;
    }

    /// <summary>
    /// Instance methods lock on the shared gateway, so add, update and reverse calls run one at a
    /// time.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public TicketAddResponse AddTicket(SaleTicket ticket)
    {
        TicketAddResponse response = new TicketAddResponse();
        try
        {
            string username = this.setting.Username;
            string password = this.setting.Password;
            SdkTicket sdkTicket = SdkTicketMapper.ToSdkTicket(ticket);
            TicketAddRequest request = new TicketAddRequest(username, password, sdkTicket);
            response = ApiClient.SendRequest<TicketAddResponse>("POST /pos/ticket/add", request);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error(ex);
            throw new DataAccessException(ex.Message, ex);
        }
        return response;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TicketUpdateResponse UpdateTicket(SaleTicket ticket)
    {
        TicketUpdateResponse response = new TicketUpdateResponse();
        try
        {
            string username = this.setting.Username;
            string password = this.setting.Password;
            SdkTicket sdkTicket = SdkTicketMapper.ToSdkTicket(ticket);
            TicketUpdateRequest request = new TicketUpdateRequest
            {
                Username = username,
                Password = password,
                SdkTicket = sdkTicket
            };
            response = ApiClient.SendRequest<TicketUpdateResponse>("POST /pos/ticket/update", request);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error(ex);
            throw new DataAccessException(ex.Message, ex);
        }
        return response;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TicketReverseResponse ReverseTicket(SaleTicket ticket)
    {
        TicketReverseResponse response = new TicketReverseResponse();
        try
        {
            string username = this.setting.Username;
            string password = this.setting.Password;
            TicketReverseRequest request = new TicketReverseRequest
            {
                Username = username,
                Password = password,
                TicketId = ticket.Id,
                ReverseTime = ticket.ReverseTime,
                ReverseRemark = ticket.ReverseRemark,
                ReverseCashierId = ticket.ReverseCashier.Id
            };
            response = ApiClient.SendRequest<TicketReverseResponse>("POST /pos/ticket/reverse", request);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error(ex);
            throw new DataAccessException(ex.Message, ex);
        }
        return response;
    }
}
