/*
 * Base for the SDK value objects, holding an id, an enable state, creation and update date strings
 * and a Uid. The constructors chain from fewest arguments to the four-argument one. A bare
 * instance therefore gets Id ID_NONE (0), Enable ENABLE_ENABLED (1) and empty date strings.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    /// <summary>
    /// 基础属性类
    /// </summary>
    [Serializable]
    public abstract class BaseSdkVO
    {

        /// <summary>
        /// 无ID, id为0
        /// </summary>
        public static readonly long ID_NONE = 0;

        /// <summary>
        /// 全部数据类型的特殊id值
        /// 一般用与查询该类型下的所有条目
        /// </summary>
        public static readonly long ID_ALL = -1;

        /// <summary>
        /// 启用状态的值
        /// </summary>
        public static readonly int ENABLE_ENABLED = 1;

        /// <summary>
        /// 禁用状态的值
        /// </summary>
        public static readonly int ENABLE_DISABLED = 0;

        public BaseSdkVO()
            : this(BaseSdkVO.ID_NONE)
        {
        }

        public BaseSdkVO(long id)
            : this(id, ENABLE_ENABLED)
        {
        }

        public BaseSdkVO(long id, int enable)
            : this(id, enable, String.Empty, String.Empty)
        {

        }
        /// <summary>
        /// Only constructor that assigns fields; none of the constructors sets Uid, so it stays
        /// null until assigned.
        /// </summary>
        public BaseSdkVO(long id, int enable, String createdDate, String updatedDate)
        {
            this.Id = id;
            this.Enable = enable;
            this.CreatedDate = createdDate;
            this.UpdatedDate = updatedDate;
        }

        public long Id { get; set; }

        public int Enable { get; set; }
        public String CreatedDate { get; set; }
        public String UpdatedDate { get; set; }

        /// <summary>
        /// 全局唯一ID，同一数据在不同设备上，都应有相同的此ID
        /// 可使用UUID生成
        /// </summary>
        public String Uid { get; set; }

    }
}
