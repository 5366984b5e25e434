/*
 * Plain data holder for a store, built on EntityBase's id. Of its own members, StoreInfoRepository
 * reads and writes only Name and LowestDiscount.
 */
using System.Collections.Generic;
using App.Customers;

/// <summary>
/// 门店信息
/// </summary>
internal sealed class StoreInfo : EntityBase
{
    private string _name;
    private int? _lowestDiscount;
    private string _storeCompany;
    private List<string> _clientAuths;
    private List<string> _webAuths;

    public StoreInfo() : this(EntityBase.ID_NONE)
    {
    }

    /// <summary>
    /// Starts as an empty list, unlike the two auth lists, which stay null until assigned.
    /// </summary>
    public List<PrintLabel> Items = new List<PrintLabel>();

    public StoreInfo(long id) : base(id)
    {
    }

    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public int? LowestDiscount
    {
        get { return _lowestDiscount; }
        set { _lowestDiscount = value; }
    }

    public string StoreCompany
    {
        get { return _storeCompany; }
        set { _storeCompany = value; }
    }

    public List<string> ClientAuths
    {
        get { return _clientAuths; }
        set { _clientAuths = value; }
    }

    public List<string> WebAuths
    {
        get { return _webAuths; }
        set { _webAuths = value; }
    }
}
