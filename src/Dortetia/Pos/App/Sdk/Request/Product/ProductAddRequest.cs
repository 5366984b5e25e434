/*
 * Request that creates a product from credentials, the acting cashier's ID and an SdkProduct
 * payload, typed through ApiRequest so that the result is a ProductAddResponse.
 */
using Dortetia.Pos.App.Sdk.Response.Product;
using Dortetia.Pos.App.Sdk.Vo;

namespace Dortetia.Pos.App.Sdk.Request.Product
{
	/// <summary>
	/// 新增产品请求类。<br />
    /// 说明：“用户名”，“密码”，“产品类别标记”，“商品名称”必须填写。<br />
    /// 其它的数据在插入数据库时会使用默认值。<br />
    /// </summary>
	[System.Serializable]
	public class ProductAddRequest : ApiRequest<ProductAddResponse>
	{
		public ProductAddRequest()
		{
			
		}
		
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

        /// <summary>
        /// CashierId is a long, so it is 0 when left unset.
        /// </summary>
        public long CashierId
        {
            get;
            set;
        }
		
		public SdkProduct SdkProduct 
		{
			get;
			set;
		}
		#endregion
	}
}
