/*
 * Request that looks up one product by its ProductId with account credentials, yielding a
 * ProductGetResponse through ApiRequest; an unset ProductId defaults to 0.
 */
using Dortetia.Pos.App.Sdk.Response.Product;

namespace Dortetia.Pos.App.Sdk.Request.Product
{
	/// <summary>
	/// 获取指定商品ID的商品请求类。
	/// </summary>
	[System.Serializable]
	public class ProductGetRequest : ApiRequest<ProductGetResponse>
	{
		public ProductGetRequest()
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

        public long ProductId
        {
            get;
            set;
        }
		#endregion
	}
}
