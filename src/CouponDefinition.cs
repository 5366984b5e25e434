/// <summary>
/// Plain data holder for one coupon's settings: its id, code length, name, start and end dates and
/// availability times as strings, quantity, description, template, integer options and a required
/// decimal amount.
/// </summary>
internal sealed class CouponDefinition
{
    public long Id ;
    public int CodeLength ; 
    public string Name ;
    public string StartDate ; 
    public string EndDate ;
    public string AvaliableBeginTime ;
    public string AvaliableEndTime ;
    public int AvaliableQuantity ;
    public string Description ;
    public string CouponTemplate ;
    public int CanUseJustInTime ; 
    public int Printable ;
    public int PrintingRequireAmount ;
    public decimal RequiredAmount ; 
}
