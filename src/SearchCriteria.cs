/// <summary>
/// Holds query filters on top of PagingFilter: item ids, customer, guider and product ids, an
/// enable value and a keyword. The getters and setters only store and return values, with no
/// checks, so any range or null rule belongs to the code that reads them.
/// </summary>
internal class SearchCriteria : PagingFilter
{
    /// <summary>
    /// SetItemIds keeps the caller's list itself rather than a copy, so later changes to that list
    /// show through GetItemIds.
    /// </summary>
    private System.Collections.Generic.List<long> itemIds;
    /// <summary>
    /// Nullable ids let an unset filter be told apart from an id of 0.
    /// </summary>
    private System.Nullable<long> customerId;
    private System.Nullable<long> guiderId;
    private System.Nullable<long> productId;
    private System.Nullable<int> enable;
    private string keyword;
    public SearchCriteria()
	{
	}
    public System.Collections.Generic.List<long> GetItemIds()
	{
        return this.itemIds;
	}
    public void SetItemIds(System.Collections.Generic.List<long> itemIds)
	{
        this.itemIds = itemIds;
	}
	public System.Nullable<long> GetCustomerId()
	{
        return this.customerId;
	}
	public void SetCustomerId(System.Nullable<long> customerId)
	{
        this.customerId = customerId;
	}
	public System.Nullable<long> GetGuiderId()
	{
        return this.guiderId;
	}
	public void SetGuiderId(System.Nullable<long> guiderId)
	{
        this.guiderId = guiderId;
	}
	public System.Nullable<long> GetProductId()
	{
        return this.productId;
	}
	public void SetProductId(System.Nullable<long> productId)
	{
        this.productId = productId;
	}
    public System.Nullable<int> Enable
    {
        get
        {
            return this.enable;
        }
        set
        {
            this.enable = value;
        }
    }
    public string Keyword
    {
        get
        {
            return this.keyword;
        }
        set
        {
            this.keyword = value;
        }
    }
}
