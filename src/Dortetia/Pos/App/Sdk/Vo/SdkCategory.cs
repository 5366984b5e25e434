/*
 * Product category record on BaseSdkVO with a parent id, name, optional image id and sort order.
 * The parameterless constructor chains through the id constructor, so Id is 0 and the category
 * starts enabled.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Dortetia.Pos.App.Sdk.Vo
{
    /// <summary>
    /// 商品分类
    /// </summary>
    [Serializable]
    public class SdkCategory : BaseSdkVO
    {

        public SdkCategory()
            : this(BaseSdkVO.ID_NONE)
        {
        }

        public SdkCategory(long id)
            : base(id)
        {
        }


        /// <summary>
        /// 父分类ID,如无父分类则为0
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }


        /// <summary>
        /// 图片
        /// </summary>
        public Nullable<long> CategoryImageId { get; set; }


        /// <summary>
        /// 排序
        /// </summary>
        public int CategoryOrder { get; set; }
    }
}
