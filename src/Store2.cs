using App.Customers;

/// <summary>
/// 门店（本地）
/// </summary>
internal sealed class Store2 : EntityBase
{
    public Store2(long id, int enable, string createdDate, string updatedDate, int isMaster, long masterId, string company, string tel, string address, int industry, int vip)
        : base(id, enable, createdDate, updatedDate)
    {
        IsMaster = isMaster;
        MasterId = masterId;
        Company = company;
        Tel = tel;
        Address = address;
        Industry = industry;
        Vip = vip;
    }

    public int IsMaster { get; set; }
    public long MasterId { get; set; }
    public string Company { get; set; }
    public string Tel { get; set; }
    public string Address { get; set; }
    public int Industry { get; set; }
    public int Vip { get; set; }

    /// <summary>
    /// 版本名称：0 is the ordinary edition, a higher level is shown with its number.
    /// </summary>
    public static string GetVipName(int vip)
    {
        return vip > 0 ? "VIP" + vip : "普通版";
    }

    /// <summary>
    /// 行业名称：the names of the industry codes are not held locally, so the code itself is shown.
    /// </summary>
    public static string GetIndustryName(int industry)
    {
        return industry.ToString();
    }
}
