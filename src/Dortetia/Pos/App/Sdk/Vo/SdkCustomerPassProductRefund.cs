/*
 * Holds the refund of a customer's pass product as a BaseSdkVO-derived record. Its properties are
 * thin wrappers over private fields, with no checks or conversion.
 */
namespace Dortetia.Pos.App.Sdk.Vo
{
    public class SdkCustomerPassProductRefund : BaseSdkVO
    {
        /// <summary>
        /// CustomerPassProductId and PassProductId are stored separately, and nothing here checks
        /// that the first belongs to CustomerId or matches the second.
        /// </summary>
        private long _CustomerPassProductId;
        private long _PassProductId;
        private long _CustomerId;
        /// <summary>
        /// The refund time is kept as a string and returned as it was set, without parsing.
        /// </summary>
        private string _RefundDatetime;
        private string _Description;
        /// <summary>
        /// Price is a decimal, so amounts such as 12.30 keep their exact base-10 value, and its
        /// sign is not checked.
        /// </summary>
        private decimal _Price;
        private long _CashierId;

        public SdkCustomerPassProductRefund()
        {
        }

        public long CustomerPassProductId
        {
            get { return _CustomerPassProductId; }
            set { _CustomerPassProductId = value; }
        }
        public long PassProductId
        {
            get { return _PassProductId; }
            set { _PassProductId = value; }
        }
        public long CustomerId
        {
            get { return _CustomerId; }
            set { _CustomerId = value; }
        }
        public string RefundDatetime
        {
            get { return _RefundDatetime; }
            set { _RefundDatetime = value; }
        }
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        public decimal Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        public long CashierId
        {
            get { return _CashierId; }
            set { _CashierId = value; }
        }
    }
}
