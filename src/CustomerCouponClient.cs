/// <summary>
/// Wraps two customer-coupon calls to a remote API behind one lazily created shared instance. Both
/// calls read Username and Password from the AppSession captured at construction, build an SDK
/// request object, and send it through ApiClient.SendRequest. Any ApiException is logged with
/// ApiLogger and rethrown as a DataAccessException that keeps the same message and holds the
/// original as its inner exception. GetInstance locks on the type and AddCustomerCoupon on the
/// instance, while CheckCustomerCoupon takes no lock.
/// </summary>
internal sealed class CustomerCouponClient : ServiceBase2
{
    private static CustomerCouponClient instance;

    private AppSession session;

    private CustomerCouponClient()
    {
        // The AppSession is fetched once here, and both calls read the credentials this object
        // holds at the moment they run.
        session = AppSession.GetInstance();
    }

    [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.Synchronized
    )]
    public static CustomerCouponClient GetInstance()
    {
        // Synchronized on the type, so concurrent first callers cannot create two instances.
        if (instance == null) instance = new CustomerCouponClient();

        return instance;
    }

    [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.Synchronized
    )]
    public Dortetia.Pos.App.Sdk.Response.CustomerCoupon.CustomerCouponAddResponse
    AddCustomerCoupon(
    DataRecord conpon
    )
    {
        Dortetia.Pos.App.Sdk.Response.CustomerCoupon.CustomerCouponAddResponse response = new Dortetia.Pos.App.Sdk.Response.CustomerCoupon.CustomerCouponAddResponse();
        try
        {
            var uname = session.Username;
            var password = session.Password;
            // The DataRecord is mapped with RecordMapper before it becomes the request's
            // SdkCustomerCoupon.
            var customerCoupon = RecordMapper.MapToRecord(conpon);
            var request = new Dortetia.Pos.App.Sdk.Request.CustomerCoupon.CustomerCouponAddRequest()
            { Username = uname, Password = password, SdkCustomerCoupon = customerCoupon };
            response = ApiClient.SendRequest<Dortetia.Pos.App.Sdk.Response.CustomerCoupon.CustomerCouponAddResponse>(
            StringTable.edr(-923106768), request);
        }
        catch (ApiException ex)
        {
            // Only ApiException is caught; any other exception from the mapping or the send
            // reaches the caller unchanged.
            ApiLogger.Error(ex);
            throw new DataAccessException(ex.Message, ex);
        }

        return response;
    }

    public Dortetia.Pos.App.Sdk.Response.CustomerCoupon.CustomerCouponCheckResponse
    CheckCustomerCoupon(
    long customerId,
    string code
    )
    {
        Dortetia.Pos.App.Sdk.Response.CustomerCoupon.CustomerCouponCheckResponse response = new Dortetia.Pos.App.Sdk.Response.CustomerCoupon.CustomerCouponCheckResponse();
        try
        {
            var uname = session.Username;
            var password = session.Password;
            var request = new Dortetia.Pos.App.Sdk.Request.CustomerCoupon.CustomerCouponCheckRequest()
            { Username = uname, Password = password, CustomerId = customerId, Code = code };
            response = ApiClient.SendRequest<Dortetia.Pos.App.Sdk.Response.CustomerCoupon.CustomerCouponCheckResponse>(StringTable.edr(
            -923106350), request);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error(ex);
            throw new DataAccessException(ex.Message, ex);
        }

        return response;
    }
}
