/*
 * Holds a category id, an order number, an optional discount, two hide flags and a display name as
 * plain fields behind get/set properties. The properties do no checks and have no side effects, so
 * any value a caller assigns is kept exactly as given. The object's identity comes from EntityBase
 * through the two constructors.
 */
using App.Customers;

/// <summary>
/// 会员优惠分类
/// </summary>
internal sealed class CategoryDisplaySettings : EntityBase
{
	/// <summary>
	/// 优惠分类ID
	/// </summary>
	private long categoryId;

	/// <summary>
	/// 分类顺序
	/// </summary>
	private int categoryOrder;

	/// <summary>
	/// 会员优惠分类
	/// </summary>
	private decimal? discount;

	/// <summary>
	/// 是否会员端隐藏
	/// </summary>
	private bool isHideFromClient;

	/// <summary>
	/// 是否电子商城隐藏
	/// </summary>
	private bool isHideFromEShop;

	/// <summary>
	/// 电子商城展示名称
	/// </summary>
	private string eShopDisplayName;

	/// <summary>
	/// The parameterless form passes EntityBase.ID_NONE on through the id overload, so a new object
	/// starts with that id rather than one of its own.
	/// </summary>
	public CategoryDisplaySettings() : this(EntityBase.ID_NONE)
	{
	}

	public CategoryDisplaySettings(long id) : base(id)
	{
	}

	public long CategoryId
	{
		get
		{
			return this.categoryId;
		}
		set
		{
			this.categoryId = value;
		}
	}

	public int CategoryOrder
	{
		get
		{
			return this.categoryOrder;
		}
		set
		{
			this.categoryOrder = value;
		}
	}

	/// <summary>
	/// Unlike the other numeric fields, Discount is nullable, so it can hold no value at all; it
	/// starts as null.
	/// </summary>
	public decimal? Discount
	{
		get
		{
			return this.discount;
		}
		set
		{
			this.discount = value;
		}
	}

	public bool IsHideFromClient
	{
		get
		{
			return this.isHideFromClient;
		}
		set
		{
			this.isHideFromClient = value;
		}
	}

	public bool IsHideFromEShop
	{
		get
		{
			return this.isHideFromEShop;
		}
		set
		{
			this.isHideFromEShop = value;
		}
	}

	public string EShopDisplayName
	{
		get
		{
			return this.eShopDisplayName;
		}
		set
		{
			this.eShopDisplayName = value;
		}
	}
}
