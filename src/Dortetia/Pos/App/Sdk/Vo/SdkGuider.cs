/*
 * Holds one guide's record for the POS SDK: job number, name, phone, four separate commission
 * percentages, a photo path, an optional product limit, start and validity strings and remarks, on
 * top of the BaseSdkVO fields.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkGuider : BaseSdkVO
    {
        /// <summary>
        /// Chains to the id constructor with the base constant ID_NONE, so both short constructors
        /// reach the base through the same path.
        /// </summary>
        public SdkGuider():this(ID_NONE)
        {
        }

        public SdkGuider(long id) : base(id)
        {
        }

        /// <summary>
        /// Passes id and enable to the base and copies the other twelve arguments into properties
        /// without checks; the four decimals share a type, so their order (commission, recharge,
        /// pass product, shopping card) must match the call.
        /// </summary>
        public SdkGuider(long id, int enable, string jobNumber, string name, string tel, decimal commissionPercent, decimal rechargeCommissionPercent, decimal passProductCommissionPercent, decimal shoppingCardCommissionPercent, string photoPath, int? limitGuideProduct, string startDate, string validThru, string remarks) : base(id, enable)
        {
            JobNumber = jobNumber;
            Name = name;
            Tel = tel;
            CommissionPercent = commissionPercent;
            RechargeCommissionPercent = rechargeCommissionPercent;
            PassProductCommissionPercent = passProductCommissionPercent;
            ShoppingCardCommissionPercent = shoppingCardCommissionPercent;
            PhotoPath = photoPath;
            LimitGuideProduct = limitGuideProduct;
            StartDate = startDate;
            ValidThru = validThru;
            Remarks = remarks;
        }

        public string JobNumber { get; set; }
        public string Name { get; set; }
        public string Tel { get; set; }
        public decimal CommissionPercent { get; set; }
        public decimal RechargeCommissionPercent { get; set; }
        public decimal PassProductCommissionPercent { get; set; }
        public decimal ShoppingCardCommissionPercent { get; set; }
        public string PhotoPath { get; set; }
        /// <summary>
        /// Nullable, so null stays distinct from 0.
        /// </summary>
        public int? LimitGuideProduct { get; set; }
        public string StartDate { get; set; }
        public string ValidThru { get; set; }
        public string Remarks { get; set; }
    }
}
