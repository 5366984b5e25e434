/*
 * Member category record on BaseSdkVO with a name, discount, point switch and default image path.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    /// <summary>
    /// 会员类型
    /// </summary>
    [Serializable]
    public class SdkCustomerCategory : BaseSdkVO
    {
        public SdkCustomerCategory()
            : this(BaseSdkVO.ID_NONE)
        {
        }

        public SdkCustomerCategory(long id)
            : base(id)
        {
        }

        /// <summary>
        /// Only constructor that fills every field. The id, enable state and dates go to the base
        /// four-argument constructor, and then the four category fields are assigned. The shorter
        /// constructors leave those fields at null or 0.
        /// </summary>
        public SdkCustomerCategory(long id, int enable, String createdDate,
            String updatedDate, String name, Decimal discount, int isPoint, String defaultImagePath)
            : base(id, enable, createdDate, updatedDate)
        {
            Name = name;
            Discount = discount;
            IsPoint = isPoint;
            DefaultImagePath = defaultImagePath;
        }


        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 折扣,值为0~1，折原价的百分之几
        /// </summary>
        public Decimal Discount { get; set; }

        /// <summary>
        /// 是否可用积分
        /// 0：不可用积分，1：开启积分
        /// </summary>
        public int IsPoint { get; set; }

        /// <summary>
        /// 默认图片路径
        /// </summary>
        public String DefaultImagePath { get; set; }
    }
}
