/*
 * Request for a customer's shopping-card history: credentials plus CustomerId, typed through
 * ApiRequest to a ShoppingCardHistoryResponse; CustomerId defaults to 0 when not set.
 */
using System;
using Dortetia.Pos.App.Sdk.Request;

namespace Dortetia.Pos.App.Sdk.Request.ShoppingCard
{
    [Serializable]
    internal sealed class ShoppingCardHistoryRequest : ApiRequest<ShoppingCardHistoryResponse>
    {
        /// <summary>
        /// 用户名
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// 密码（保持加密信息传输）
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 顾客ID（必须是我们系统定义的顾客ID）
        /// </summary>
        public long CustomerId { get; set; }
    }
}
