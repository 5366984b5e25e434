/*
 * Sends customer category list, add and update calls to the remote API through one shared client.
 * Each call reads the username and password from the shared AppSession at call time, builds the
 * matching request and passes it to ApiClient.SendRequest with an endpoint taken from the string
 * table. An ApiException is logged and rethrown as DataAccessException with the same message,
 * while other exceptions pass through unchanged.
 */
using System.Runtime.CompilerServices;
using Dortetia.Pos.App.Sdk.Request.CustomerCategory;
using Dortetia.Pos.App.Sdk.Response.CustomerCategory;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class CustomerCategoryClient : ServiceBase2 {
    private static CustomerCategoryClient instance;
    /// <summary>
    /// Captured once in the constructor; the credentials are read from it on every call rather than
    /// copied into this client.
    /// </summary>
    private AppSession session;

    private CustomerCategoryClient() {
        session = AppSession.GetInstance();
    }

    /// <summary>
    /// Synchronized on a static method locks the type, so concurrent first calls still create only
    /// one client.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static CustomerCategoryClient GetInstance() {
        if (instance == null) {
            instance = new CustomerCategoryClient();
        }
        return instance;
    }

    /// <summary>
    /// Synchronized on an instance method locks the single client, so only one call of this class
    /// runs at a time.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public CustomerCategoriesGetResponse GetCustomerCategories() {
        CustomerCategoriesGetResponse response = new CustomerCategoriesGetResponse();
        try {
            string username = session.Username;
            string password = session.Password;
            CustomerCategoriesGetRequest request = new CustomerCategoriesGetRequest() { Username = username, Password = password };
            response = ApiClient.SendRequest<CustomerCategoriesGetResponse>(StringTable.Get(-923106724), request);
        } catch (ApiException e) {
            ApiLogger.Error(e);
            throw new DataAccessException(e.Message, e);
        }
        return response;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public CustomerCategoryAddResponse AddCustomerCategory(CustomerCategory2 category) {
        CustomerCategoryAddResponse response = new CustomerCategoryAddResponse();
        try {
            string username = session.Username;
            string password = session.Password;
            // The category is converted to its SDK form before the request is built; the update
            // call below does the same.
            SdkCustomerCategory sdkCategory = CustomerMapper.ToSdkCategory(category);
            CustomerCategoryAddRequest request = new CustomerCategoryAddRequest() { Username = username, Password = password, SdkCustomerCategory = sdkCategory };
            response = ApiClient.SendRequest<CustomerCategoryAddResponse>(StringTable.Get(-923106691), request);
        } catch (ApiException e) {
            ApiLogger.Error(e);
            throw new DataAccessException(e.Message, e);
        }
        return response;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public CustomerCategoryUpdateResponse UpdateCustomerCategory(CustomerCategory2 category) {
        CustomerCategoryUpdateResponse response = new CustomerCategoryUpdateResponse();
        try {
            string username = session.Username;
            string password = session.Password;
            SdkCustomerCategory sdkCategory = CustomerMapper.ToSdkCategory(category);
            CustomerCategoryUpdateRequest request = new CustomerCategoryUpdateRequest() { Username = username, Password = password, SdkCustomerCategory = sdkCategory };
            response = ApiClient.SendRequest<CustomerCategoryUpdateResponse>(StringTable.Get(-923106795), request);
        } catch (ApiException e) {
            ApiLogger.Error(e);
            throw new DataAccessException(e.Message, e);
        }
        return response;
    }
}
