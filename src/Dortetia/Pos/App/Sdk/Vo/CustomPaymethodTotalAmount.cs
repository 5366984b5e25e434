/*
 * Pairs a payment-method code with a summed amount and renders it as one list segment;
 * SdkCashierDailySummaryLog joins these segments into its payment summaries.
 */
using System;
using System.Linq;
using System.Text;

namespace Dortetia.Pos.App.Sdk.Vo
{
    /// <summary>
    /// 按支付方式汇总的金额
    /// </summary>
    [Serializable]
    public class CustomPaymethodTotalAmount
    {
        public CustomPaymethodTotalAmount()
        {
        }

        /// <summary>
        /// 支付方式代码
        /// </summary>
        public int PayMethodCode { get; set; }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal TotalAmount { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Codes 11 and 15 share one label, and 13 and 14 share another, which matches how the
            // daily summary merges them. Any other code appends no label, so the text starts with
            // the colon.
            switch (PayMethodCode)
            {
                case 11:
                case 15:
                    sb.Append(StringTable.edr(-922842766));
                    break;
                case 12:
                    sb.Append(StringTable.edr(-922842753));
                    break;
                case 13:
                case 14:
                    sb.Append(StringTable.edr(-922842770));
                    break;
                case 19:
                    sb.Append(StringTable.edr(-923173812));
                    break;
                case 48:
                    sb.Append(StringTable.edr(-922842853));
                    break;
            }
            sb.Append(':');
            sb.Append(TotalAmount);
            // Every segment ends with this separator; callers that join several segments drop the
            // last character to remove the final one.
            sb.Append('、');
            return sb.ToString();
        }
    }
}
