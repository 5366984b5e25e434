/*
 * Wraps an SdkProductRequest payload with account credentials and binds it through ApiRequest to a
 * ProductRequestAddResponse.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;
using Dortetia.Pos.App.Sdk.Vo;
using Dortetia.Pos.App.Sdk.Response.ProductRequest;

namespace Dortetia.Pos.App.Sdk.Request.ProductRequest
{
    /// <summary>
    /// 缺货登记请求类。
    /// 说明：用户名，密码，必须填写。
    /// </summary>
    [System.Serializable]
    public class ProductRequestAddRequest : ApiRequest<ProductRequestAddResponse>
    {
        /// <summary>
        /// Leaves all three properties null, for callers that set them afterwards, for example with
        /// an object initializer.
        /// </summary>
        public ProductRequestAddRequest()
        { }
        #region 构造函数
        /// <summary>
        /// Stores the arguments as given with no checks, so a null username, password or payload
        /// passes through unchanged.
        /// </summary>
        public ProductRequestAddRequest(string username, string password, SdkProductRequest sdkProductRequest)
		{
            Username = username;
			Password = password;
            SdkProductRequest = sdkProductRequest;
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

        public SdkProductRequest SdkProductRequest
        {
            get;
            set;
        }
        #endregion
    
    
    }
}
