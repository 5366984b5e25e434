/*
 * Sends pass-product requests (buy, refund, consume, delay, history) to the remote API, filling
 * each request with the username and password taken from the shared session. A single instance is
 * created lazily and is reached through GetInstance. Each method builds a request object, sends it
 * under a fixed action name, and returns the typed response. An ApiException is logged and
 * rethrown as a DataAccessException with the same message. Other exceptions pass through
 * unchanged.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using App.Customers;
using Dortetia.Pos.App.Sdk.Request.PassProduct;
using Dortetia.Pos.App.Sdk.Response.PassProduct;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class PassProductService : ServiceBase2
{
	private static PassProductService instance;

	private AppSession session;

	private PassProductService()
	{
		this.session = AppSession.GetInstance();
	}

	/// <summary>
	/// Locks on the type, so two threads calling this at the same time cannot both create an
	/// instance.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public static PassProductService GetInstance()
	{
		if (PassProductService.instance == null)
		{
			PassProductService.instance = new PassProductService();
		}
		return PassProductService.instance;
	}

	/// <summary>
	/// Only this method is marked Synchronized, which locks the instance, so concurrent buys run
	/// one after another. The other calls are not serialized.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public PassProductBuyResponse BuyPassProduct(List<PassProductItem> customerPassProducts)
	{
		// Replaced by the API result; it is returned as is only if the send returns without
		// throwing.
		PassProductBuyResponse passProductBuyResponse = new PassProductBuyResponse();
		try
		{
			// Credentials are read from the session on every call, so a change of login applies to
			// the next request.
			string str = this.session.Username;
			string password = this.session.Password;
			// Converts the app's pass items into the SDK form before they are sent.
			List<SdkCustomerPassProduct> sdkCustomerPassProducts = SdkMapper.ToCustomerPassProductList(customerPassProducts);
			PassProductBuyRequest passProductBuyRequest = new PassProductBuyRequest()
			{
				Username = str,
				Password = password,
				SdkCustomerPassProducts = sdkCustomerPassProducts
			};
			passProductBuyResponse = ApiClient.SendRequest<PassProductBuyResponse>("PassProductBuyAction", passProductBuyRequest);
		}
		catch (ApiException apiException)
		{
			ApiLogger.Error(apiException);
			// Wraps the API failure so that callers handle a data-access error, keeping the
			// original as the inner exception.
			DataAccessException dataAccessException = new DataAccessException(apiException.Message, apiException);
			throw dataAccessException;
		}
		return passProductBuyResponse;
	}

	/// <summary>
	/// Sends the cashier, the refund time string and the customer, together with the ids of that
	/// customer's pass products to refund.
	/// </summary>
	internal PassProductRefundResponse RefundPassProduct(long cashierId, string refundDatetime, long customerId, List<long> customerPassProductIds)
	{
		PassProductRefundResponse passProductRefundResponse = new PassProductRefundResponse();
		try
		{
			string str = this.session.Username;
			string password = this.session.Password;
			PassProductRefundRequest passProductRefundRequest = new PassProductRefundRequest()
			{
				Username = str,
				Password = password,
				CashierId = cashierId,
				RefundDatetime = refundDatetime,
				CustomerId = customerId,
				CustomerPassProductIds = customerPassProductIds
			};
			passProductRefundResponse = ApiClient.SendRequest<PassProductRefundResponse>("PassProductRefundAction", passProductRefundRequest);
		}
		catch (ApiException apiException)
		{
			ApiLogger.Error(apiException);
			DataAccessException dataAccessException = new DataAccessException(apiException.Message, apiException);
			throw dataAccessException;
		}
		return passProductRefundResponse;
	}

	/// <summary>
	/// Sends the guider and the consume count along with the cashier, time string, customer and
	/// pass product ids.
	/// </summary>
	internal PassProductConsumeResponse ConsumePassProduct(long cashierId, long guiderId, string consumeDatetime, int consumeTime, long customerId, List<long> customerPassProductIds)
	{
		PassProductConsumeResponse passProductConsumeResponse = new PassProductConsumeResponse();
		try
		{
			string str = this.session.Username;
			string password = this.session.Password;
			PassProductConsumeRequest passProductConsumeRequest = new PassProductConsumeRequest()
			{
				Username = str,
				Password = password,
				CashierId = cashierId,
				GuiderId = guiderId,
				ConsumeDatetime = consumeDatetime,
				ConsumeTime = consumeTime,
				CustomerId = customerId,
				CustomerPassProductIds = customerPassProductIds
			};
			passProductConsumeResponse = ApiClient.SendRequest<PassProductConsumeResponse>("PassProductConsumeAction", passProductConsumeRequest);
		}
		catch (ApiException apiException)
		{
			ApiLogger.Error(apiException);
			DataAccessException dataAccessException = new DataAccessException(apiException.Message, apiException);
			throw dataAccessException;
		}
		return passProductConsumeResponse;
	}

	/// <summary>
	/// Sends the number of days to delay along with the cashier, time string, customer and pass
	/// product ids.
	/// </summary>
	internal PassProductDelayResponse DelayPassProduct(long cashierId, string delayDatetime, int delayDay, long customerId, List<long> customerPassProductIds)
	{
		PassProductDelayResponse passProductDelayResponse = new PassProductDelayResponse();
		try
		{
			string str = this.session.Username;
			string password = this.session.Password;
			PassProductDelayRequest passProductDelayRequest = new PassProductDelayRequest()
			{
				Username = str,
				Password = password,
				CashierId = cashierId,
				DelayDatetime = delayDatetime,
				DelayDay = delayDay,
				CustomerId = customerId,
				CustomerPassProductIds = customerPassProductIds
			};
			passProductDelayResponse = ApiClient.SendRequest<PassProductDelayResponse>("PassProductDelayAction", passProductDelayRequest);
		}
		catch (ApiException apiException)
		{
			ApiLogger.Error(apiException);
			DataAccessException dataAccessException = new DataAccessException(apiException.Message, apiException);
			throw dataAccessException;
		}
		return passProductDelayResponse;
	}

	/// <summary>
	/// Needs only the customer id besides the session credentials.
	/// </summary>
	internal PassProductHistoryResponse GetPassProductHistory(long customerId)
	{
		PassProductHistoryResponse passProductHistoryResponse = new PassProductHistoryResponse();
		try
		{
			string str = this.session.Username;
			string password = this.session.Password;
			PassProductHistoryRequest passProductHistoryRequest = new PassProductHistoryRequest()
			{
				Username = str,
				Password = password,
				CustomerId = customerId
			};
			passProductHistoryResponse = ApiClient.SendRequest<PassProductHistoryResponse>("PassProductHistoryAction", passProductHistoryRequest);
		}
		catch (ApiException apiException)
		{
			ApiLogger.Error(apiException);
			DataAccessException dataAccessException = new DataAccessException(apiException.Message, apiException);
			throw dataAccessException;
		}
		return passProductHistoryResponse;
	}
}
