/*
 * Describes a supplier entity as plain get/set properties over private fields, with id handling
 * inherited from EntityBase. The parameterless constructor starts the entity at ID_NONE, and the
 * other takes a known id. Two shared static instances, DefaultSupplier with ID_NONE and
 * AllSupplier with ID_ALL, provide fixed named entries. The properties carry no validation or
 * change notification, so any value, including null text or a negative fee, is stored as given.
 */
using App.Customers;

/// <summary>
/// 供应商
/// </summary>
internal sealed class Supplier : EntityBase
{
    #region Fields

    private string _number;

    private string _name;

    private string _pinyin;

    private string _linkman;

    private string _gender;

    private string _tel;

    private string _email;

    private decimal _deliveryFee;

    private decimal _fixedRebate;

    private string _address;

    private string _remarks;

    #endregion

    #region Constructors

    /// <summary>
    /// 构造函数
    /// </summary>
    public Supplier() : base(EntityBase.ID_NONE)
    {
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="id">ID</param>
    public Supplier(long id) : base(id)
    {
    }

    #endregion

    /// <summary>
    /// 默认供应商
    /// </summary>
    public static Supplier DefaultSupplier = new Supplier() { Id = EntityBase.ID_NONE, Name = "默认供应商" };

    /// <summary>
    /// 全部供应商
    /// </summary>
    public static Supplier AllSupplier = new Supplier() { Id = EntityBase.ID_ALL, Name = "全部供应商" };

    #region Properties

    /// <summary>
    /// 编号
    /// </summary>
    public string Number
    {
        get { return _number; }
        set { _number = value; }
    }

    /// <summary>
    /// 名称
    /// </summary>
    public string Name
    {
        // Name is the only property besides Id that DefaultSupplier and AllSupplier set, and they
        // are public mutable statics, so changing a property on either changes it for every user
        // of the class.
        get { return _name; }
        set { _name = value; }
    }

    /// <summary>
    /// 拼音
    /// </summary>
    public string Pinyin
    {
        get { return _pinyin; }
        set { _pinyin = value; }
    }

    /// <summary>
    /// 联系人
    /// </summary>
    public string Linkman
    {
        get { return _linkman; }
        set { _linkman = value; }
    }

    /// <summary>
    /// 性别
    /// </summary>
    public string Gender
    {
        get { return _gender; }
        set { _gender = value; }
    }

    /// <summary>
    /// 电话
    /// </summary>
    public string Tel
    {
        get { return _tel; }
        set { _tel = value; }
    }

    /// <summary>
    /// 邮箱
    /// </summary>
    public string Email
    {
        get { return _email; }
        set { _email = value; }
    }

    /// <summary>
    /// 配送费
    /// </summary>
    public decimal DeliveryFee
    {
        get { return _deliveryFee; }
        set { _deliveryFee = value; }
    }

    /// <summary>
    /// 固定返点
    /// </summary>
    public decimal FixedRebate
    {
        get { return _fixedRebate; }
        set { _fixedRebate = value; }
    }

    /// <summary>
    /// 地址
    /// </summary>
    public string Address
    {
        get { return _address; }
        set { _address = value; }
    }

    /// <summary>
    /// 备注
    /// </summary>
    public string Remarks
    {
        get { return _remarks; }
        set { _remarks = value; }
    }

    #endregion
}
