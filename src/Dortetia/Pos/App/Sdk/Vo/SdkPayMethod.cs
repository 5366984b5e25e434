/*
 * A payment method entry: numeric code, name, int flags for showing in the client and for use in
 * recharge, plus surcharge, sort order and system flag.
 */
namespace Dortetia.Pos.App.Sdk.Vo
{
    using System;

    [Serializable]
    public class SdkPayMethod : BaseSdkVO
    {
        /// <summary>
        /// Chains to the id constructor with ID_NONE, so both constructors reach the base the same
        /// way.
        /// </summary>
        public SdkPayMethod()
            : this(ID_NONE)
        {
        }

        public SdkPayMethod(long id)
            : base(id)
        {
        }

        public int Code { get; set; }
        public string Name { get; set; }
        public int ShowInClient { get; set; }
        public int UseForRecharge { get; set; }

        /// <summary>
        /// 手续费费率
        /// </summary>
        public decimal Surcharge { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        public int Reorder { get; set; }
        /// <summary>
        /// 是不是系统默认，非删除和修改
        /// </summary>
        public int IsSystem { get; set; }
    }
}
