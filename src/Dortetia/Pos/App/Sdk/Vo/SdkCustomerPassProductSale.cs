/*
 * Holds the sale of a pass product to a customer as a BaseSdkVO-derived record. Every property
 * passes straight through to its private field, so no rule is enforced when a value is set. Its
 * field set matches SdkCustomerPassProduct field for field, but the two types are separate and
 * neither converts to the other.
 */
namespace  Dortetia.Pos.App.Sdk.Vo
{
    public class SdkCustomerPassProductSale : BaseSdkVO
    {
        private long _ChargeUserId;
        private long _CustomerId;
        private long _PassProductId;
        private long _CashierId;
        private long _GuiderId;
        /// <summary>
        /// BuyDate, ExpireDate and ValidStartTime are plain strings, and nothing here compares
        /// them, so an expiry before the buy date is stored as given.
        /// </summary>
        private string _BuyDate;
        private string _ExpireDate;
        private int _AvailableTimes;
        private string _ValidStartTime;
        /// <summary>
        /// PayMethod text and PayMethodCode are independent, so changing one leaves the other as it
        /// was.
        /// </summary>
        private string _PayMethod;
        private decimal _PayAmount;
        private int _PayMethodCode;

		/// <summary>
		/// Sets nothing, so numbers start at 0 and strings at null.
		/// </summary>
		public SdkCustomerPassProductSale()
        {
        }

        public long ChargeUserId
        {
            get { return _ChargeUserId; }
            set { _ChargeUserId = value; }
        }
        public long CustomerId
        {
            get { return _CustomerId; }
            set { _CustomerId = value; }
        }
        public long PassProductId
        {
            get { return _PassProductId; }
            set { _PassProductId = value; }
        }
        public long CashierId
        {
            get { return _CashierId; }
            set { _CashierId = value; }
        }
        public long GuiderId
        {
            get { return _GuiderId; }
            set { _GuiderId = value; }
        }
        public string BuyDate
        {
            get { return _BuyDate; }
            set { _BuyDate = value; }
        }
        public string ExpireDate
        {
            get { return _ExpireDate; }
            set { _ExpireDate = value; }
        }
        /// <summary>
        /// AvailableTimes has no lower bound here, so a negative count is stored as given.
        /// </summary>
        public int AvailableTimes
        {
            get { return _AvailableTimes; }
            set { _AvailableTimes = value; }
        }
        public string ValidStartTime
        {
            get { return _ValidStartTime; }
            set { _ValidStartTime = value; }
        }
        public string PayMethod
        {
            get { return _PayMethod; }
            set { _PayMethod = value; }
        }
        public decimal PayAmount
        {
            get { return _PayAmount; }
            set { _PayAmount = value; }
        }
        public int PayMethodCode
        {
            get { return _PayMethodCode; }
            set { _PayMethodCode = value; }
        }
    }
}
