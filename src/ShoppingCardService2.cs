/*
 * Fetches a customer's stored-value deduction history from the server by sending the
 * shoppingcard/history request through ApiClient, with the login credentials taken from the
 * session. The session singleton is captured once in the constructor, so each request uses
 * whatever Username and Password it holds at call time. An ApiException is logged and rethrown as
 * DataAccessException; any other exception passes through unchanged.
 */
using System.Runtime.CompilerServices;
using log4net;
using Dortetia.Pos.App.Sdk.Request.ShoppingCard;

/// <summary>
/// 会员储值数据服务类
/// </summary>
internal sealed class ShoppingCardService2 : ServiceBase2
{
    #region Singleton
    /// <summary>
    /// 静态数据操作对象
    /// </summary>
    private static ShoppingCardService2 _instance;

    /// <summary>
    /// 应用会话
    /// </summary>
    private AppSession session;

    /// <summary>
    /// 私有构造函数
    /// </summary>
    private ShoppingCardService2()
    {
        session = AppSession.GetInstance();
    }

    /// <summary>
    /// 获取实体对象
    /// </summary>
    /// <returns>实例对象</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ShoppingCardService2 GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ShoppingCardService2();
        }

        return _instance;
    }
    #endregion

    #region Methods

    /// <summary>
    /// 从服务器获取储值抵扣明细
    /// </summary>
    /// <param name="customerId">会员id</param>
    /// <returns>储值抵扣明细</returns>
    internal ShoppingCardHistoryResponse GetShoppingCardHistory(long customerId)
    {
        // This empty response never reaches the caller: it is either replaced by the result of
        // SendRequest or abandoned when an exception is thrown.
        var response = new ShoppingCardHistoryResponse();

        try
        {
            // 接口登录参数
            string username = session.Username;
            string password = session.Password;

            // 请求参数
            ShoppingCardHistoryRequest request = new ShoppingCardHistoryRequest
            {
                Username = username,
                Password = password,
                CustomerId = customerId
            };

            // 获取响应信息
            response = ApiClient.SendRequest<ShoppingCardHistoryResponse>("shoppingcard/history", request);

        }
        catch (ApiException ex)
        {
            ApiLogger.Error(ex);
            throw new DataAccessException(ex.Message, ex);
        }

        return response;
    }

    #endregion
}
