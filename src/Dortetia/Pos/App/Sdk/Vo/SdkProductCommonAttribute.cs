/*
 * Extra per-product settings keyed by ProductId: commission and reward point type and value,
 * appointment and timing options, batch and stock deduction options, and display and discount
 * flags. Nearly all are nullable ints or decimals, so null is kept apart from 0.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkProductCommonAttribute : BaseSdkVO
    {
        public SdkProductCommonAttribute()
            : base(ID_NONE)
        {
        }

        public SdkProductCommonAttribute(long id)
            : base(id)
        {
        }

        public long ProductId { get; set; }

        public int? CommissionType { get; set; }

        public decimal? CommissionValue { get; set; }

        public int? RewardPointType { get; set; }

        public decimal? RewardPoint { get; set; }

        public int? CanAppointed { get; set; }

        public int? IsTiming { get; set; }

        public int? MinutesForSalePrice { get; set; }

        public int? AtLeastMinutes { get; set; }

        public int? EnableBatch { get; set; }

        public int? StockDeductionType { get; set; }
        /// <summary>
        /// From here on the members are public fields, not properties, so code that reflects over
        /// properties alone skips them.
        /// </summary>
        public int? IsWeighing;
        public int? DisableEntireDiscount;
        public int? IsCurrent;
        public int? IsPrior;
        public int? HideFromClient;
        public int? HideFromSelfService;
        public int? DiscardPriceType;
    }
}
