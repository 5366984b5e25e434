/*
 * Request payload for a customer's pass-product history: credentials plus the customer ID, typed
 * through ApiRequest so that the call yields a PassProductHistoryResponse.
 */
using System;
using Dortetia.Pos.App.Sdk.Response.PassProduct;

namespace Dortetia.Pos.App.Sdk.Request.PassProduct
{
    [Serializable]
    internal sealed class PassProductHistoryRequest : ApiRequest<PassProductHistoryResponse>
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
        /// 顾客ID
        /// </summary>
        public long CustomerId { get; set; }

    }
}
