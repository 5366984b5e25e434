/*
 * Holds one customer's purchased pass product as a plain data record that derives from BaseSdkVO.
 * Each public property reads and writes its private backing field with no validation or
 * conversion, so a caller reads back exactly what was set. It has the same twelve fields as
 * SdkCustomerPassProductSale.
 */
namespace  Dortetia.Pos.App.Sdk.Vo
{
    public class SdkCustomerPassProduct : BaseSdkVO
    {
        /// <summary>
        /// Ids default to 0 and strings to null until they are assigned, and nothing here checks
        /// that an id matches an existing record.
        /// </summary>
        private long _ChargeUserId;
        private long _CustomerId;
        private long _PassProductId;
        private long _CashierId;
        private long _GuiderId;
        /// <summary>
        /// Dates and times are kept as strings and never parsed here, so their format is whatever
        /// the producer wrote.
        /// </summary>
        private string _BuyDate;
        private string _ExpireDate;
        private int _AvailableTimes;
        private string _ValidStartTime;
        /// <summary>
        /// PayMethod and PayMethodCode are set separately, and nothing keeps the text in step with
        /// the number.
        /// </summary>
        private string _PayMethod;
        private decimal _PayAmount;
        private int _PayMethodCode;

		/// <summary>
		/// Leaves every field at its default and implicitly runs the parameterless base
		/// constructor.
		/// </summary>
		public SdkCustomerPassProduct()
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
