using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    /// <summary>
    /// 收银台属性
    /// </summary>
    [Serializable]
    public class SdkCateAttribute : BaseSdkVO
    {

        public SdkCateAttribute()
            : base(BaseSdkVO.ID_NONE)
        {
        }

        public SdkCateAttribute(long id)
            : base(id)
        {
        }

        /// <summary>
        /// Ties these settings to one product. CanSelfHelp and IsWeighing hold 0 or 1 and can be
        /// null when not provided.
        /// </summary>
        public long ProductId { get; set; }

        /// <summary>
        /// 出单厨房
        /// </summary>
        public string PrinterIds { get; set; }

        /// <summary>
        /// 是否开放自助
        /// 0: 不开放, 1: 开放
        /// </summary>
        public int? CanSelfHelp { get; set; }

        /// <summary>
        /// 是否为称重商品
        /// 0: 否, 1: 是
        /// </summary>
        public int? IsWeighing { get; set; }


    }
}
