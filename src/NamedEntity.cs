using System;
using App.Customers;

/// <summary>
/// An entity whose only own data is a name; the id handling comes from EntityBase.
/// </summary>
sealed class NamedEntity : EntityBase
{
    /// <summary>
    /// 名前
    /// </summary>
    private String groupName;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public NamedEntity() : base(ID_NONE)
    {
    
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="id">id</param>
    public NamedEntity(long id) : base(id)
    {

    }

    /// <summary>
    /// プロパティ
    /// </summary>
    public string Name
    {
        get
        {
            return groupName;
        }

        set
        {
            // Stored as given, with no check; null and empty names are accepted.
            groupName = value;
        }
    }

   
}
