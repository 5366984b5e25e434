/*
 * One image path for a product, with an IsCover int flag.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkProductImage : BaseSdkVO
    {
        public SdkProductImage()
            : base(ID_NONE)
        {
        }

        public SdkProductImage(long id)
            : base(id)
        {
        }

        /// <summary>
        /// Passes id and enable to the base and stores product id, path and cover flag without
        /// checks; nothing here keeps only one cover per product.
        /// </summary>
        public SdkProductImage(long id, int enable, long productId, string path, int isCover)
            : base(id, enable)
        {
            ProductId = productId;
            Path = path;
            IsCover = isCover;
        }

        public long ProductId { get; set; }

        public string Path { get; set; }

        public int IsCover { get; set; }
    }
}
