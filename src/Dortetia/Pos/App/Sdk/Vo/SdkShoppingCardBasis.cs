/*
 * Holds the two ids of a shopping card's basic record, its rule id and its category id, on top of
 * BaseSdkVO. Callers build it empty and fill both ids through the properties.
 */
using Dortetia.Pos.App.Sdk.Util;

namespace Dortetia.Pos.App.Sdk.Vo
{
    public class SdkShoppingCardBasis : BaseSdkVO
    {
        /// <summary>
        ///储值规则 
        /// </summary>
        private long shoppingCardRuleId;

        /// <summary>
        ///类别 
        /// </summary>
        private long categoryId;

        /// <summary>
        /// Implicitly calls the parameterless BaseSdkVO constructor, and both ids start at 0 until
        /// they are set.
        /// </summary>
        public SdkShoppingCardBasis()
        {
        }

        public long ShoppingCardRuleId
        {
            get
            {
                return shoppingCardRuleId;
            }
            set
            {
                shoppingCardRuleId = value;
            }
        }

        public long CategoryId
        {
            get
            {
                return categoryId;
            }
            set
            {
                categoryId = value;
            }
        }
    }
}
