/*
 * Per-category settings record on BaseSdkVO holding a category id, order, discount, two hide flags
 * and a shop display name. The constructors set only the base fields, so the numbers start at 0
 * and the string at null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Dortetia.Pos.App.Sdk.Vo
{
    /// <summary>
    /// 产品目录配置
    /// </summary>
    [Serializable]
    public class SdkCategoryOption : BaseSdkVO
    {

        public SdkCategoryOption()
            : this(BaseSdkVO.ID_NONE)
        {
        }

        public SdkCategoryOption(long id)
            : base(id)
        {
        }


        /// <summary>
        /// 产品目录编号
        /// </summary>
        public long CategoryId { get; set; }
        public int CategoryOrder { get; set; }
        public decimal Discount { get; set; }
        /// <summary>
        /// 是否从收银系统隐藏,0:不隐藏, 1:隐藏
        /// </summary>
        public int HideFromClient { get; set; }
        /// <summary>
        /// 是否从电子商务平台隐藏,0:不隐藏, 1:隐藏
        /// </summary>
        public int HideFromEShop { get; set; }
        /// <summary>
        /// 电子商务平台展示名称
        /// </summary>
        public string EShopDisplayName { get; set; }
    }
}
