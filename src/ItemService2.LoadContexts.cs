internal sealed partial class ItemService2
{
    private sealed partial class ItemLoadContext
    {
        /// <summary>
        /// 读取赠品所送的优惠券
        /// </summary>
        public void LoadGiftCoupon(RechargeRule gift)
        {
            gift.GiftCoupon = service.couponRepository.FindById(gift.GiftCouponId, connection);
        }
    }

    private sealed partial class AttachmentLoadContext
    {
        /// <summary>
        /// 充值规则带上属于它的赠品
        /// </summary>
        public void AttachGifts(ChargeRuleRecord record)
        {
            record.Gifts = attachments.FindAll(gift => gift.RechargeRuleId == record.Id);
        }
    }
}
