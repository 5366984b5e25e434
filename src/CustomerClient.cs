/*
 * Wraps four remote customer operations (fetch one by number, search by keyword, add, update)
 * around one lazily created instance. Each call reads the username and password from the
 * AppSession held since construction, builds the matching request object and passes it with an
 * operation name to ApiClient.SendRequest, returning its response. An ApiException is logged and
 * rethrown as DataAccessException with the same message and the original as inner exception; any
 * other exception passes through unwrapped. Every public method is Synchronized, so calls on the
 * shared instance run one at a time.
 */
using System.Runtime.CompilerServices;
using App.Customers;
using Dortetia.Pos.App.Sdk.Request.Customer;
using Dortetia.Pos.App.Sdk.Response.Customer;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class CustomerClient : ServiceBase2
{
    /// <summary>
    /// Set once by GetInstance and then reused for the life of the process.
    /// </summary>
    private static CustomerClient instance;

    /// <summary>
    /// Fetched once in the constructor; the credentials are read from it on every call, not copied
    /// here.
    /// </summary>
    private AppSession session;

    private CustomerClient()
    {
        this.session = AppSession.GetInstance();
    }

    /// <summary>
    /// On a static method Synchronized locks the type, so two threads racing here still create only
    /// one instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static CustomerClient GetInstance()
    {
        if (instance == null)
        {
            instance = new CustomerClient();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public CustomerGetResponse GetCustomer(string e)
    {
        // This default is replaced by whatever SendRequest returns, and every failure leaves by an
        // exception, so it is never returned as is.
        CustomerGetResponse result = new CustomerGetResponse();
        try
        {
            var username = this.session.Username;
            var password = this.session.Password;
            CustomerGetRequest req = new CustomerGetRequest
            {
                Username = username,
                Password = password,
                Number = e
            };
            // The operation name string selects the remote call; the other methods differ only in
            // this name and the request type.
            result = ApiClient.SendRequest<CustomerGetResponse>("na.sdk.customer.get", req);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error((object) ex);
            throw new DataAccessException(ex.Message, ex);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public CustomersGetResponse GetCustomers(string e)
    {
        CustomersGetResponse result = new CustomersGetResponse();
        try
        {
            string username = this.session.Username;
            string password = this.session.Password;
            CustomersGetRequest req = new CustomersGetRequest
            {
                Username = username,
                Password = password,
                Keyword = e
            };
            result = ApiClient.SendRequest<CustomersGetResponse>("na.sdk.customers.get", req);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error((object) ex);
            throw new DataAccessException(ex.Message, ex);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public CustomerAddResponse AddCustomer(Customer2 e)
    {
        CustomerAddResponse result = new CustomerAddResponse();
        try
        {
            string username = this.session.Username;
            string password = this.session.Password;
            // The app-side Customer2 is converted to the SDK shape before sending, the same way
            // UpdateCustomer does.
            SdkCustomer sdkCustomer = CustomerMapper.ToSdkCustomer(e);
            var req = new CustomerAddRequest(username, password, sdkCustomer);
            result = ApiClient.SendRequest<CustomerAddResponse>("na.sdk.customer.add", req);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error((object) ex);
            throw new DataAccessException(ex.Message, ex);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public CustomerUpdateResponse UpdateCustomer(Customer2 e)
    {
        CustomerUpdateResponse result = new CustomerUpdateResponse();
        try
        {
            string username = this.session.Username;
            string password = this.session.Password;
            SdkCustomer sdkCustomer = CustomerMapper.ToSdkCustomer(e);
            CustomerUpdateRequest req = new CustomerUpdateRequest
            {
                Username = username,
                Password = password,
                SdkCustomer = sdkCustomer
            };
            result = ApiClient.SendRequest<CustomerUpdateResponse>("na.sdk.customer.update", req);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error((object) ex);
            throw new DataAccessException(ex.Message, ex);
        }
        return result;
    }
}
