/*
 * Sends new recharge log entries to the SDK API through one shared instance. GetInstance lazily
 * builds that instance under a type-wide lock, and the constructor captures the AppSession that
 * supplies credentials for each request. AddRechargeLog maps the view model to an SDK log, posts
 * it and turns API failures into DataAccessException.
 */
using Dortetia.Pos.App.Sdk.Response.RechargeLog;
using Dortetia.Pos.App.Sdk.Vo;
using System.Runtime.CompilerServices;

/// <summary>
/// sdk接口转dao实现类（兼容代码）
/// </summary>
internal sealed class RechargeLogService2 : ServiceBase2
{
    private  static RechargeLogService2 _ins;
    private AppSession tenant = null;

    private RechargeLogService2()
    {
        tenant = AppSession.GetInstance();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static RechargeLogService2 GetInstance()
    {
        if (_ins == null)
        {
            _ins = new RechargeLogService2();
        }
        return _ins;
    }

    /// <summary>
    /// 新增充值流水
    /// </summary>
    /// <param name="rechargeLog"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public RechargeLogAddResponse AddRechargeLog(RechargeViewModel rechargeLog)
    {
        RechargeLogAddResponse response = new RechargeLogAddResponse();
        try
        {
            // Credentials are read from the captured session on every call. The Synchronized
            // attribute lets only one call at a time run on this instance.
            string Username = tenant.Username;
            string Password = tenant.Password;
            SdkRechargeLog sdkrs = RechargeLogMapper.MapToSdkLog(rechargeLog);

            //请求SDK传入的参数
            Dortetia.Pos.App.Sdk.Request.RechargeLog.RechargeLogAddRequest request = new Dortetia.Pos.App.Sdk.Request.RechargeLog.RechargeLogAddRequest()
            {
                Username = Username,
                Password = Password,
                SdkRechargeLog = sdkrs,
            };

            response = ApiClient.SendRequest<RechargeLogAddResponse>(SdkModeUrl.rechargeLog_add, request);

        }
        catch (ApiException ex)
        {
            // Only ApiException is logged and wrapped, with the original kept as the inner
            // exception, and other exceptions pass through unchanged.
            ApiLogger.Error(ex);
            throw new DataAccessException(ex.Message,ex);
        }
        return response;
    }
}
