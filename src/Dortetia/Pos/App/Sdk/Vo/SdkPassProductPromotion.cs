/*
 * Links a pass product to a product by holding both ids; the two properties wrap private fields
 * with no checks and both start at 0.
 */
namespace Dortetia.Pos.App.Sdk.Vo
{
    public class SdkPassProductPromotion : BaseSdkVO
    {
        private long _passProductId;
        private long _productId;

        public SdkPassProductPromotion()
        {
        }

        public long PassProductId
        {
            get => _passProductId;
            set => _passProductId = value;
        }

        public long ProductId
        {
            get => _productId;
            set => _productId = value;
        }
    }
}
