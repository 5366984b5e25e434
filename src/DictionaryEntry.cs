/*
 * Plain data holder for a dictionary item with name, pinyin, order number and type; the
 * parameterless constructor passes EntityBase's ID_NONE, and the other takes an explicit id.
 */
using App.Customers;

/// <summary>
/// 字典项
/// </summary>
sealed class DictionaryEntry : EntityBase
{

    private string _name;
    private string _pinyin;
    private int _order;
    private int _type;
    public DictionaryEntry() : base(ID_NONE) { }
    public DictionaryEntry(long id) : base(id) { }
    public string Name
    {
        set { this._name = value; }
        get { return this._name; }
    }
    public string Pinyin
    {
        set { this._pinyin = value; }
        get { return this._pinyin; }
    }
    public int OrderNumber
    {
        set { this._order = value; }
        get { return this._order; }
    }
    public int Type
    {
        set { this._type = value; }
        get { return this._type; }
    }
}
