/*
 * Request that submits a new stock in/out record as an SdkStockFlow payload with account
 * credentials, returning a StockFlowAddResponse through ApiRequest.
 */
using Dortetia.Pos.App.Sdk.Response.StockFlow;
using Dortetia.Pos.App.Sdk.Vo;

namespace Dortetia.Pos.App.Sdk.Request.StockFlow
{
    /// <summary>
    /// 新增库存变更出入单
    /// </summary>
    [System.Serializable]
    public class StockFlowAddRequest : ApiRequest<StockFlowAddResponse>
    {
        public StockFlowAddRequest()
        {

        }

        #region 构造函数
        /// <summary>
        /// Assigns the three arguments directly with no validation, so a null SdkStockFlow is
        /// stored as is.
        /// </summary>
        public StockFlowAddRequest(string username, string password,SdkStockFlow sdkStockFlow)
        {
            Username = username;
            Password = password;
            SdkStockFlow = sdkStockFlow;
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

        public SdkStockFlow SdkStockFlow
        {
            get;
            set;
        }

        #endregion
    }
}
