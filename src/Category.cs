/*
 * Holds one product category as a plain entity: an id from EntityBase, a parent id and name, an
 * image id, a sort order, display settings and a list of child categories. It also offers two
 * shared placeholder instances, one for "none" and one for "all".
 */
using System.Collections.Generic;
using App.Customers;

/// <summary>
///     商品分类
/// </summary>
internal sealed class Category : EntityBase
{
    /// <summary>
    ///     空值分类
    /// </summary>
    public static Category DefaultCategory = new Category
    {
        Id = ID_NONE,
        Name = "（空）"
    };

    /// <summary>
    ///     全部分类
    /// </summary>
    public static Category AllCategory = new Category
    {
        Id = ID_ALL,
        Name = "（全て）"
    };

    private long _ParentId;

    /// <summary>
    /// A new category starts with ID_NONE until an id is assigned.
    /// </summary>
    public Category()
        : this(ID_NONE)
    {
    }

    public Category(long id)
        : base(id)
    {
    }

    /// <summary>
    ///     父分类ID
    /// </summary>
    public long ParentId
    {
        get { return _ParentId; }

        set { _ParentId = value; }
    }

    private string _Name;

    /// <summary>
    ///     分类名称
    /// </summary>
    public string Name
    {
        get { return _Name; }

        set { _Name = value; }
    }

    private long _CategoryImageId;

    /// <summary>
    ///     分类图片Id
    /// </summary>
    public long CategoryImageId
    {
        get { return _CategoryImageId; }

        set { _CategoryImageId = value; }
    }

    private int _CategoryOrder;

    /// <summary>
    ///     分类排序
    /// </summary>
    public int CategoryOrder
    {
        get { return _CategoryOrder; }

        set { _CategoryOrder = value; }
    }

    private CategoryDisplaySettings _CategoryOption;

    /// <summary>
    ///     分类属性
    /// </summary>
    public CategoryDisplaySettings CategoryOption
    {
        get { return _CategoryOption; }

        set { _CategoryOption = value; }
    }

    private string _ParentName;

    /// <summary>
    ///     父分类名称
    /// </summary>
    public string ParentName
    {
        get { return _ParentName; }

        set { _ParentName = value; }
    }

    /// <summary>
    /// Starts null because nothing here creates the list, so callers must assign one before adding
    /// children.
    /// </summary>
    private List<Category> _Children;

    /// <summary>
    ///     子分类集合
    /// </summary>
    public List<Category> Children
    {
        get { return _Children; }

        set { _Children = value; }
    }
}
