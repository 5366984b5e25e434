/*
 * Sends one discard-inventory record to the remote API with the credentials held by the shared app
 * session. A lazily created singleton captures the session once, in its constructor. Each add call
 * reads the current username and password, maps the record to its SDK form, posts it and returns
 * the response. An ApiException is turned into a DataAccessException.
 */
using System.Runtime.CompilerServices;
using Dortetia.Pos.App.Sdk.Request.DiscardInventory;
using Dortetia.Pos.App.Sdk.Response.DiscardInventory;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class DiscardInventoryService : ServiceBase2
{
    private static DiscardInventoryService instance;
    private AppSession session;

    private DiscardInventoryService()
    {
        session = AppSession.GetInstance();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static DiscardInventoryService GetInstance()
    {
        if (instance == null)
        {
            instance = new DiscardInventoryService();
        }
        return instance;
    }

    /// <summary>
    /// Synchronized on the instance, so concurrent adds run one at a time. Only ApiException is
    /// caught: it is logged and rethrown wrapped, with the original as inner exception. Any other
    /// exception passes through unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public DiscardInventoryAddResponse AddDiscardInventory(DiscardRecord record)
    {
        DiscardInventoryAddResponse response = new DiscardInventoryAddResponse();
        try
        {
            string username = session.Username;
            string password = session.Password;
            SdkDiscardInventory inventory = DiscardInventoryMapper.ToSdkDiscardInventory(record);
            DiscardInventoryAddRequest request = new DiscardInventoryAddRequest(username, password, inventory);
            response = ApiClient.SendRequest<DiscardInventoryAddResponse>(StringTable.Get(-923106429), request);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error(ex);
            throw new DataAccessException(ex.Message, ex);
        }
        return response;
    }
}
