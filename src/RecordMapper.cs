/// <summary>
/// Builds a new CouponRecord from a DataRecord, each property taking the getter result paired with
/// it in the initializer; a null source gives null.
/// </summary>
internal sealed class RecordMapper
{
    public RecordMapper()
    {
    }

    internal static CouponRecord MapToRecord(DataRecord source)
    {
        if ((source == null))
        {
            return null;
        }
        return new CouponRecord {
            Uid = source.GetLabel(), 
            Code = source.GetDescription(), 
            CustomerId = source.GetQuantity(), 
            TicketUid = source.GetStartDate(), 
            PromotionCouponId = source.GetAmount(), 
            CreatedDate = source.GetRemarks()
        };
    }
}
