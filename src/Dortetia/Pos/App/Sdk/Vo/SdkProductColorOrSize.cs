/*
 * One colour or size entry with a name, pinyin, order number and an int Type; a single class holds
 * both kinds.
 */
namespace Dortetia.Pos.App.Sdk.Vo
{
    using System;

    [Serializable]
    public class SdkProductColorOrSize : BaseSdkVO
    {
        public SdkProductColorOrSize()
            : base(ID_NONE)
        {
        }

        public SdkProductColorOrSize(long id)
            : base(id)
        {
        }

        public string Name { get; set; }

        public string Pinyin { get; set; }

        public int OrderNumber { get; set; }

        public int Type { get; set; }
    }
}
