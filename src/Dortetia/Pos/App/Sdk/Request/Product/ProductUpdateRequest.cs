/*
 * Request that updates a product, with the same properties as the add request (credentials,
 * CashierId, SdkProduct payload) but typed through ApiRequest to return a ProductUpdateResponse.
 */
using Dortetia.Pos.App.Sdk.Response.Product;
using Dortetia.Pos.App.Sdk.Vo;

namespace Dortetia.Pos.App.Sdk.Request.Product
{
	/// <summary>
	/// 更新产品请求类。
    /// </summary>
	[System.Serializable]
	public class ProductUpdateRequest : ApiRequest<ProductUpdateResponse>
	{
		public ProductUpdateRequest()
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
