/*
 * Serializable supplier record whose constructors set only the id, either ID_NONE or a given
 * value. Every contact, fee and rebate field is filled afterwards through the properties.
 */
using System;
using Dortetia.Pos.App.Sdk.Util;
using Dortetia.Pos.App.Sdk.Enumerable;

namespace Dortetia.Pos.App.Sdk.Vo
{
    /// <summary>
    /// 供应商
    /// </summary>
    [Serializable]
    public class SdkSupplier : BaseSdkVO
    {
        #region Constructors

        public SdkSupplier()
            : base(ID_NONE)
        {
        }

        public SdkSupplier(Int64 id)
            : base(id)
        {
        }

        #endregion
        #region Properties

        public String Number { get; set; }
        public String Name { get; set; }
        public String Pinyin { get; set; }
        public String Linkman { get; set; }
        public String Gender { get; set; }
        public String Tel { get; set; }
        public String Email { get; set; }
        /// <summary>
        /// DeliveryFee and FixedRebate are non-nullable decimals, so they read 0 when never set.
        /// </summary>
        public decimal DeliveryFee { get; set; }
        public decimal FixedRebate { get; set; }
        public String Address { get; set; }
        public String Remarks { get; set; }

        #endregion

    }
}
