/*
 * Builds orders from the product catalogue, runs them through the order pipeline and logs each
 * order and its promotion context as JSON. Initialize must run before any report: it sets session
 * credentials, fetches the customer into customerInfo, loads a_ProductList and obtains the
 * pipeline. BuildOrder turns a_ProductList into priced items, and MarkItems and AttachCustomer add
 * discount flags and customer data to that order. Each Run method combines these steps, may set an
 * amount, then stores the pipeline's result in promotionContext. RunAll runs only the tag-filtered
 * report.
 */
using System.Collections.Generic;
using System.Linq;
using App.Customers;

internal sealed class CustomerReportRunner
{
	private Customer2 customer;

	/// <summary>
	/// Source of every built order's items and of each item's matched products;
	/// RunTagFilteredReport reassigns it, so later builds see only the narrowed list.
	/// </summary>
	private List<Product2> a_ProductList;

	private CustomerInfo customerInfo;

	private OrderPipeline pipeline;

	private PromotionContext promotionContext;

	private string loginName;

	private string customerCode;

	protected log4net.ILog Log;

	private ICalculator calculator;

	private CustomerClient customerClient;

	private ProductRepository3 productRepository;

	private AppConfigHolder configHolder;

	private RechargeLogService rechargeLogService;

	private PromotionRuleService promotionRuleService;

	private AppSession session;

	public CustomerReportRunner()
	{
		Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		loginName = StringTable.edr(-922820314);
		customerCode = StringTable.edr(-923104442);
		calculator = new ReportDataGateway();
		customerClient = CustomerClient.GetInstance();
		productRepository = ProductRepository3.GetInstance();
		configHolder = AppConfigHolder.GetInstance();
		rechargeLogService = RechargeLogService.GetInstance();
		promotionRuleService = PromotionRuleService.GetInstance();
		session = AppSession.GetInstance();
	}

	public static void RunAll()
	{
		CustomerReportRunner runner = new CustomerReportRunner();
		// Initialize has to come first, since BuildOrder, AttachCustomer and the pipeline call all
		// read fields that stay null until it runs.
		runner.Initialize();
		runner.RunTagFilteredReport();
	}

	public void Initialize()
	{
		session.Username = StringTable.edr(-922820314);
		session.Password = StringTable.edr(-922819888);
		// The customer is fetched by the customerCode set in the constructor, after the session
		// credentials above are in place.
		Dortetia.Pos.App.Sdk.Response.Customer.CustomerGetResponse response = customerClient.GetCustomer(customerCode);
		customer = CustomerMapper.ToCustomer(response.SdkCustomer);
		customerInfo = new CustomerInfo();
		customerInfo.Id = customer.Id;
		customerInfo.CustomerNumber = customer.Number;
		customerInfo.SetParentId(customer.CustomerCategory.Id);
		customerInfo.Point = customer.Point;
		customerInfo.SetLevel(customer.CustomerCategory.IsPoint ? 1 : 0);
		// Passing ID_ALL loads the product list that every order is built from.
		a_ProductList = productRepository.GetByCategoryId(EntityBase.ID_ALL);
		StockTakingMessenger.Publish(calculator);
		pipeline = OrderPipeline.GetInstance();
	}

	private CouponOrderBuilder BuildOrder()
	{
		CouponOrderBuilder order = new CouponOrderBuilder();
		order.orderId = 1L;
		ItemHolder holder = new ItemHolder();
		List<PricedItem> list = new List<PricedItem>();
		foreach (Product2 aProduct in a_ProductList)
		{
			// Each item is filled from the product FindById returns for the listed id, not from
			// the list entry itself.
			var product = productRepository.FindById(aProduct.Id);
			PricedItem item = new PricedItem();
			item.Id = product.Id;
			item.Unit = product.Barcode;
			item.Category = product.Name;
			item.Code = product.Category.Id;
			List<long> list2 = product.ProductTags.Select((NamedEntity n) => n.Id).ToList();
			item.ProductIds = list2;
			decimal weight = 2m;
			// Weight is always 3 (2 + 1).
			item.Weight = weight + 1m;
			item.BasePrice = product.SellPrice;
			item.IsSelected = product.IsPoint;
			item.IsPrintable = product.IsGift;
			item.Deposit = product.ProductCommonAttribute.RewardPointType;
			item.Surcharge = product.ProductCommonAttribute.RewardPoint;
			// The customer price becomes the item's discount only when the product is not flagged
			// IsCustomerDiscount.
			if (!product.IsCustomerDiscount)
			{
				item.SetDiscountFromAmount(product.CustomerPrice);
			}
			list.Add(item);
		}
		holder.Items = list;
		order.chargeInfo = holder;
		return order;
	}

	/// <summary>
	/// Marks every item as discountable. A null order builds a new one first.
	/// </summary>
	private CouponOrderBuilder MarkItems(CouponOrderBuilder order)
	{
		if (order == null)
		{
			order = BuildOrder();
		}
		order.chargeInfo.Items.ForEach(delegate(PricedItem n)
		{
			n.IsDiscountable = true;
		});
		return order;
	}

	/// <summary>
	/// Sets the shared customerInfo, the promotion and new-customer flags and a fresh empty
	/// couponIds list, then gives every item matched products; a null order is built first and the
	/// same instance is returned.
	/// </summary>
	private CouponOrderBuilder AttachCustomer(CouponOrderBuilder order)
	{
		if (order == null)
		{
			order = BuildOrder();
		}
		order.customerInfo = customerInfo;
		order.isPromotionApplied = true;
		order.isNewCustomer = true;
		order.couponIds = new List<long>();
		order.chargeInfo.Items.ForEach(delegate(PricedItem n)
		{
			// Each item receives the whole filtered product list, so with 3 products every one of
			// the 3 items gets up to 3 matches.
			AddMatchingProducts(n);
		});
		return order;
	}

	public void RunCustomerReport()
	{
		CouponOrderBuilder order = BuildOrder();
		Log.Info(StringTable.edr(-922819902));
		Log.Info(JsonExtensions.ToJson(order));
		promotionContext = pipeline.Process(order);
		Log.Info(StringTable.edr(-922819843));
		Log.Info(JsonExtensions.ToJson(promotionContext));
	}

	public void RunReportWithoutCustomer()
	{
		CouponOrderBuilder order = MarkItems(null);
		Log.Info(StringTable.edr(-922819940));
		Log.Info(JsonExtensions.ToJson(order));
		promotionContext = pipeline.Process(order);
		Log.Info(StringTable.edr(-922819911));
		Log.Info(JsonExtensions.ToJson(promotionContext));
	}

	public void RunReportWithCustomerInfo()
	{
		CouponOrderBuilder order = AttachCustomer(null);
		Log.Info(StringTable.edr(-922820012));
		Log.Info(JsonExtensions.ToJson(order));
		promotionContext = pipeline.Process(order);
		Log.Info(StringTable.edr(-922819977));
		Log.Info(JsonExtensions.ToJson(promotionContext));
	}

	public void RunReportWithNormalizedCustomer()
	{
		// Both steps act on one order: items are flagged discountable, then the customer is
		// attached.
		CouponOrderBuilder order = MarkItems(null);
		order = AttachCustomer(order);
		Log.Info(StringTable.edr(-922820074));
		Log.Info(JsonExtensions.ToJson(order));
		promotionContext = pipeline.Process(order);
		Log.Info(StringTable.edr(-922820037));
		Log.Info(JsonExtensions.ToJson(promotionContext));
	}

	public void RunReportWithPointThreshold()
	{
		int num = 80;
		CouponOrderBuilder order = AttachCustomer(null);
		// discountAmount is set to 80 after the customer is attached, so the pipeline sees both.
		order.discountAmount = num;
		Log.Info(StringTable.edr(-922819624));
		Log.Info(JsonExtensions.ToJson(order));
		promotionContext = pipeline.Process(order);
		Log.Info(StringTable.edr(-922819593));
		Log.Info(JsonExtensions.ToJson(promotionContext));
	}

	public void RunReportWithPointLimit()
	{
		int num = 60;
		CouponOrderBuilder order = BuildOrder();
		// Unlike the threshold run no customer is attached, only payAmount 60, yet it logs under
		// the same two headers.
		order.payAmount = num;
		Log.Info(StringTable.edr(-922819624));
		Log.Info(JsonExtensions.ToJson(order));
		promotionContext = pipeline.Process(order);
		Log.Info(StringTable.edr(-922819593));
		Log.Info(JsonExtensions.ToJson(promotionContext));
	}

	/// <summary>
	/// Narrows the product list for the rest of this runner's life, then builds a customer order
	/// with coupon 100 added. The coupon info is read before the context drops its empty lines.
	/// </summary>
	public string RunTagFilteredReport()
	{
		CouponOrderBuilder order = null;
		// These barcodes are excluded only in the six-character branch of the filter below.
		string[] source = new string[4]
		{
			StringTable.edr(-922819694),
			StringTable.edr(-922819706),
			StringTable.edr(-922819654),
			StringTable.edr(-922819666)
		};
		List<string> barcodeList = new List<string>(source);
		// A product stays if its barcode has 18 characters, 7 in one category, 13 in another, or 6
		// in one of three categories with a MedicalInsuranceCode of 14 or 9 characters and a
		// barcode not in barcodeList; a 6-character barcode in a listed category with a
		// 9-character code stays unless the list holds it.
		a_ProductList = a_ProductList.Where((Product2 n) => n.Barcode.Length == 18 || (n.Barcode.Length == 7 && n.Category.Id == 3466655218367931229L) || (n.Barcode.Length == 13 && n.Category.Id == 3478221102092851375L) || (n.Barcode.Length == 6 && (n.Category.Id == 3478263614257375336L || n.Category.Id == 3478263440461368464L || n.Category.Id == 3656385547653295449L) && (n.MedicalInsuranceCode.Length == 14 || n.MedicalInsuranceCode.Length == 9) && !barcodeList.Contains(n.Barcode))).ToList();
		order = BuildOrder();
		order = AttachCustomer(order);
		// The coupon is added after AttachCustomer, which assigns a new empty couponIds list.
		order.AddCoupon(100L, StringTable.edr(-922819774));
		Log.Info(StringTable.edr(-922819761));
		Log.Info(JsonExtensions.ToJson(order));
		promotionContext = pipeline.Process(order);
		CouponCodeInfo couponInfo = promotionContext.GetCoupon();
		promotionContext.Recalculate();
		Log.Info(StringTable.edr(-922819734));
		Log.Info(JsonExtensions.ToJson(couponInfo));
		Log.Info(StringTable.edr(-922819811));
		// The returned string is the same JSON logged for the recalculated context.
		string text = JsonExtensions.ToJson(promotionContext);
		Log.Info(text);
		return text;
	}

	private void AddMatchingProducts(PricedItem item)
	{
		// Every product passes unless ProductSortingMode is 2 and LocalAdditionalCodeString is
		// non-empty; then only products with exactly that barcode pass.
		a_ProductList.Where((Product2 n) => session.ProductSortingMode != 2 || string.IsNullOrEmpty(session.LocalAdditionalCodeString) || n.Barcode == session.LocalAdditionalCodeString).ToList().ForEach(delegate(Product2 n)
		{
			// Matches get quantity 1, the customer price only when IsCustomerDiscount is false
			// (else 0), the session's user id, and the PLU code parsed with long.Parse, which
			// throws on a null or non-numeric PluCode.
			item.AddMatchedProduct(n.Id, n.Barcode, n.Name, n.Category.Id, new List<long>(), 1, n.SellPrice, n.IsPoint, n.IsGift, n.ProductCommonAttribute.RewardPointType, n.ProductCommonAttribute.RewardPoint, n.IsCustomerDiscount ? 0 : n.CustomerPrice, 0L, 0L, null, null, null, null, session.UserId, 0L, null, null, true, false, false, 0, 0, false, null, 0L, 0m, 1L, 0m, n.ProductCommonAttribute.DiscountValue, 0, 0L, 0L, null, long.Parse(n.PluCode));
		});
	}
}
