using System;
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Response.PassProduct;

namespace Dortetia.Pos.App.Sdk.Request.PassProduct
{
    /// <summary>
    /// 退款请求
    /// </summary>
    [Serializable]
    internal sealed class PassProductRefundRequest : ApiRequest<PassProductRefundResponse>
    {
        /// <summary>
        /// Parameterless constructor; CustomerPassProductIds stays null until set. RefundDatetime
        /// is text in yyyy-MM-dd HH:mm:ss form, and CashierId records who performed the refund.
        /// </summary>
        public PassProductRefundRequest()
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
        /// 退款操作人员
        /// </summary>
        public long CashierId { get; set; }

        /// <summary>
        /// 退款日期格式为：yyyy-MM-dd HH:mm:ss
        /// </summary>
        public string RefundDatetime { get; set; }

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
