/*
 * Data record on BaseSdkVO adding a case product id, an item product id, an optional unit id and a
 * decimal quantity; both constructors start it enabled with empty dates.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkCaseProductItem : BaseSdkVO
    {
        public SdkCaseProductItem()
            : base(BaseSdkVO.ID_NONE)
        {
        }

        public SdkCaseProductItem(long id)
            : base(id)
        {
        }

        public long CaseProductId { get; set; }

        public long CaseItemProductId { get; set; }

        public long? CaseItemProductUnitId { get; set; }

        public decimal CaseItemProductQuantity { get; set; }
    }
}
