using System;
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Response.PassProduct;

namespace Dortetia.Pos.App.Sdk.Request.PassProduct
{
    /// <summary>
    /// Extends customer pass products by DelayDay days, stamped with DelayDatetime as yyyy-MM-dd
    /// HH:mm:ss text. One request can cover several products through CustomerPassProductIds.
    /// </summary>
    [Serializable]
    internal sealed class PassProductDelayRequest : ApiRequest<PassProductDelayResponse>
    {
        /// <summary>
        /// Leaves CustomerPassProductIds null until the caller assigns a list.
        /// </summary>
        public PassProductDelayRequest()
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
        /// 延期日期格式为：yyyy-MM-dd HH:mm:ss
        /// </summary>
        public string DelayDatetime { get; set; }

        /// <summary>
        /// 延期天数
        /// </summary>
        public int DelayDay { get; set; }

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
