/*
 * Request that confirms a stock flow record, identified by StockFlowId, with a Status code and the
 * cashier's name, returning a StockFlowConfirmResponse through ApiRequest.
 */
using Dortetia.Pos.App.Sdk.Response.StockFlow;

namespace Dortetia.Pos.App.Sdk.Request.StockFlow
{
    /// <summary>
    /// 新增库存变更出入确认请求类
    /// </summary>
    [System.Serializable]
    public class StockFlowConfirmRequest : ApiRequest<StockFlowConfirmResponse>
    {
        public StockFlowConfirmRequest()
        {

        }

        #region 构造函数
        /// <summary>
        /// Sets all five properties from the arguments in one step, with no validation of the ID or
        /// the status.
        /// </summary>
        public StockFlowConfirmRequest(string username, string password, long stockFlowId, int status,string cashierName)
        {
            Username = username;
            Password = password;
            StockFlowId = stockFlowId;
            Status = status;
            CashierName = cashierName;
        }
        #endregion

        #region 公共属性

        public string Username
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        public long StockFlowId
        {
            get;
            set;
        }

        /// <summary>
        /// Status is a plain int with no range enforced here, so any value is kept on the request.
        /// </summary>
        public int Status
        {
            get;
            set;
        }

        public string CashierName
        {
            get;
            set;
        }
        #endregion
    }
}
