/*
 * Joins a product to a product tag through their two ids; nothing here prevents a duplicate pair.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkProductTagRelation : BaseSdkVO
    {
        public SdkProductTagRelation()
            : base(ID_NONE)
        {
        }

        public SdkProductTagRelation(long id)
            : base(id)
        {
        }

        public long ProductId { get; set; }

        public long ProductTagId { get; set; }
    }
}
