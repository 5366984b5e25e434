/*
 * Wraps the user calls of the API client: fetching user info and balance, signing in and signing
 * up. The single lazily created instance reads username and password from the shared AppSession on
 * each call, so a change to the session applies to the next request. Requests go through
 * ApiClient.SendRequest; an ApiException is logged with ApiLogger and rethrown as
 * DataAccessException, while other exceptions pass through unchanged.
 */
using Dortetia.Pos.App.Sdk.Request.User;
using Dortetia.Pos.App.Sdk.Response.User;
using Dortetia.Pos.App.Sdk.Vo;
internal sealed class UserApiService : ServiceBase2
{
    private static UserApiService instance = null;

    private AppSession session;

    private UserApiService()
    {
        // Session singleton captured once; its credentials are still read fresh on each call.
        session = AppSession.GetInstance();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static UserApiService GetInstance()
    {
        if (instance == null)
        {
            instance = new UserApiService();
        }

        return instance;
    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public UserInfoGetResponse GetUserInfo()
    {
        var result = new UserInfoGetResponse(false);

        try
        {
            string name = session.Username;
            string pwd = session.Password;
            UserInfoGetRequest request = new UserInfoGetRequest(name, pwd);

            result = ApiClient.SendRequest<UserInfoGetResponse>(StringTable.edr(-923103971), request);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error(ex);
            throw new DataAccessException(ex.Message, ex);
        }

        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public UserBalanceGetResponse GetUserBalance()
    {
        var result = new UserBalanceGetResponse(false);

        try
        {
            string name = session.Username;
            string pwd = session.Password;
            UserBalanceGetRequest request = new UserBalanceGetRequest(name, pwd);

            // Unlike the other calls, the path argument here is string.Empty rather than a
            // string-table entry.
            result = ApiClient.SendRequest<UserBalanceGetResponse>(string.Empty, request);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error(ex);
            throw new DataAccessException(ex.Message, ex);
        }

        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public UserSignInResponse SignIn(UserSignInRequest request)
    {
        var result = new UserSignInResponse(false);

        try
        {
            // The caller builds the request, so the session's credentials play no part here.
            result = ApiClient.SendRequest<UserSignInResponse>(StringTable.edr(-923103942), request);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error(ex);
            throw new DataAccessException(ex.Message, ex);
        }

        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public UserSignInResponse SignInStoredUser()
    {
        var result = new UserSignInResponse(false);

        try
        {
            string name = session.Username;
            string pwd = session.Password;
            // Same sign-in path as SignIn, but the request is built from the session's stored
            // credentials with a third argument of 100.
            UserSignInRequest request = new UserSignInRequest(name, pwd, 100);

            result = ApiClient.SendRequest<UserSignInResponse>(StringTable.edr(-923103942), request);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error(ex);
            throw new DataAccessException(ex.Message, ex);
        }

        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public UserSignUpResponse SignUp(SdkRegister register)
    {
        var result = new UserSignUpResponse(false);

        var request = new UserSignUpRequest(register);

        // Two local checks run before any network call; failing either returns the response
        // constructed with false with only Msg set, without contacting the server or throwing.
        if (!UserSignUpRequest.IsSignUpRequestValid(request))
        {
            result.Msg = StringTable.edr(-923103960);

            return result;
        }

        // The acceptance check runs only after validity passes, so an invalid request always
        // reports the first message.
        if (!UserSignUpRequest.IsSignUpRequestAccepted(request))
        {
            result.Msg = StringTable.edr(-923103537);

            return result;
        }

        try
        {
            // Only here does the server's response replace the locally built one.
            result = ApiClient.SendRequest<UserSignUpResponse>(StringTable.edr(-923103514), request);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error(ex);
            throw new DataAccessException(ex.Message, ex);
        }

        return result;
    }
}
