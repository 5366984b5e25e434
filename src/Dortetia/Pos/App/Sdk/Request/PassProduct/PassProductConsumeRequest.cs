using System;
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Response.PassProduct;

namespace Dortetia.Pos.App.Sdk.Request.PassProduct
{
    /// <summary>
    /// 消耗产品请求
    /// </summary>
    [Serializable]
    internal sealed class PassProductConsumeRequest : ApiRequest<PassProductConsumeResponse>
    {
        /// <summary>
        /// Parameterless constructor; every field, including the list of customer pass product IDs,
        /// starts unset and must be assigned before the request is sent. ConsumeTime is in minutes
        /// and ConsumeDatetime uses the yyyy-MM-dd HH:mm:ss text format, not a DateTime.
        /// </summary>
        public PassProductConsumeRequest()
        {

        }

        /// <summary>
        /// 用户名
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// 密码（保持加密信息传输）
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 操作人员
        /// </summary>
        public long CashierId { get; set; }

        /// <summary>
        /// 导购员ID
        /// </summary>
        public long GuiderId { get; set; }

        /// <summary>
        /// 消耗日期格式为：yyyy-MM-dd HH:mm:ss
        /// </summary>
        public string ConsumeDatetime { get; set; }

        /// <summary>
        /// 消耗时长为分钟
        /// </summary>
        public int ConsumeTime { get; set; }

        /// <summary>
        /// 顾客ID
        /// </summary>
        public long CustomerId { get; set; }

        /// <summary>
        /// 顾客产品ID组
        /// </summary>
        public List<long> CustomerPassProductIds { get; set; }

    }
}
