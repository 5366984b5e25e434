/*
 * Lazily creates one shared holder which, when first built, fetches the UserApiService instance
 * and keeps it in a private field.
 */
using System.Runtime.CompilerServices;

/// <summary>
/// 应用配置持有对象
/// </summary>
sealed class AppConfigHolder
{
    /// <summary>
    /// 单例对象
    /// </summary>
    private static AppConfigHolder _instance;

    /// <summary>
    /// 用户接口服务对象
    /// </summary>
    private UserApiService _userApiService;

    private AppConfigHolder()
    {
        this._userApiService = UserApiService.GetInstance();
    }

    static AppConfigHolder()
    {
    }

    /// <summary>
    /// 获取单例对象
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static AppConfigHolder GetInstance()
    {
        // Synchronized on a static method locks on the type, so concurrent first calls still build
        // only one holder.
        if (_instance == null)
        {
            _instance = new AppConfigHolder();
        }
        return _instance;
    }
}
