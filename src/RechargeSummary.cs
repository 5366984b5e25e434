using System.Windows;
using GalaSoft.MvvmLight.Command;
using log4net;
using Newtonsoft.Json;

///<summary>
///RechargeSummary
///</summary>
internal sealed class RechargeSummary
{
    /// <summary>
    /// The recharge count is reached through GetCount and SetCount rather than a property. The two
    /// amounts are auto-properties and start at zero.
    /// </summary>
    private int _TotalCount;

    /// <summary>
    /// 构造
    /// </summary>
    public RechargeSummary()
    {

    }

    /// <summary>
    /// 会员充值次数
    /// </summary>
    /// <returns></returns>
    public int GetCount()
    {
        return _TotalCount;
    }


    /// <summary>
    /// 设置会员充值次数
    /// </summary>
    /// <param name="value"></param>
    public void SetCount(int value)
    {
        _TotalCount = value;
    }

    /// <summary>
    /// 会员充值总金额
    /// </summary>
    public decimal TotalRechargeMoney { get; set; }

    /// <summary>
    /// 赠送金额统计
    /// </summary>
    public decimal TotalGiftMoney { get; set; }
}
