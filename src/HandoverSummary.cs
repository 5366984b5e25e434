/*
 * Holds one summary line of a handover record: the handover it belongs to, its start and end
 * times, and a count and amount for one amount code. It is a plain data holder extending
 * EntityBase, and each property reads and writes its own backing field with no checks or
 * conversion.
 */
using System;
using App.Customers;

/// <summary>
/// 举升交班日志表
/// </summary>
internal sealed class HandoverSummary : EntityBase
{
    #region 字段
    private String m_HandoverUid;
    private Int64 m_HandoverId;
    private Int32 m_BussinessType;
    /// <summary>
    /// Start and end times are kept as strings, not DateTime, so their format is whatever the
    /// writer supplied and nothing here validates it.
    /// </summary>
    private String m_StartDatetime;
    private String m_EndDatetime;
    private Int32 m_Code;
    private String m_Name;
    private Int32 m_Count;
    /// <summary>
    /// Decimal keeps exact base-10 values, so summed amounts pick up no binary rounding error.
    /// </summary>
    private Decimal m_Amount;
    #endregion

    #region 属性
    /// <summary>
    /// 交班id。计算出来的(关联关键字)
    /// </summary>
    public String HandoverUid { set { m_HandoverUid = value; } get { return m_HandoverUid; } }

    /// <summary>
    /// 交班表id
    /// </summary>
    public Int64 HandoverId { set { m_HandoverId = value; } get { return m_HandoverId; } }

    /// <summary>
    /// 业务类型。0精算,1交班,2举升
    /// </summary>
    public Int32 BussinessType { set { m_BussinessType = value; } get { return m_BussinessType; } }

    /// <summary>
    /// 开始日期时间
    /// </summary>
    public String StartDatetime { set { m_StartDatetime = value; } get { return m_StartDatetime; } }

    /// <summary>
    /// 举升日期时间
    /// </summary>
    public String EndDatetime { set { m_EndDatetime = value; } get { return m_EndDatetime; } }

    /// <summary>
    /// 金额的种类代码。交班,举升时使用
    /// </summary>
    public Int32 Code { set { m_Code = value; } get { return m_Code; } }

    /// <summary>
    /// 金额的种类。交班,举升时使用
    /// </summary>
    public String Name { set { m_Name = value; } get { return m_Name; } }

    /// <summary>
    /// 张数
    /// </summary>
    public Int32 Count { set { m_Count = value; } get { return m_Count; } }

    /// <summary>
    /// 种类金额
    /// </summary>
    public Decimal Amount { set { m_Amount = value; } get { return m_Amount; } }
    #endregion
}
