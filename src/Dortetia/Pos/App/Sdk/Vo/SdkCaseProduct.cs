/*
 * Combination product record: BaseSdkVO supplies id, state and dates, and this type adds the
 * target product id and an optional unit id, which is null when no unit is given.
 */
using System;


namespace Dortetia.Pos.App.Sdk.Vo
{
    /// <summary>
    /// 组合商品定义
    /// </summary>
    [Serializable]
    public class SdkCaseProduct : BaseSdkVO
    {
        public SdkCaseProduct()
            : base(BaseSdkVO.ID_NONE)
        {
        }

        public SdkCaseProduct(long id)
            : base(id)
        {
        }


        /// <summary>
        /// 组合标的商品ID
        /// </summary>
        public long CaseProductId { get; set; }

        /// <summary>
        /// 组合标的商品单位ID
        /// </summary>
        public long? CaseProductUnitId { get; set; }

    }
}
