/*
 * Carries one cashier's handover totals: the cashier id, start and end as strings, counts of
 * orders by kind, money totals, and two child lists of promotion summaries and payment lines.
 */
using System;
using System.Collections.Generic;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkHandover : BaseSdkVO
    {
        /// <summary>
        /// Both lists are public fields, not properties, created empty with the object, so they are
        /// non-null until a caller assigns null.
        /// </summary>
        public List<SdkHandoverPromotionSummary> SdkSdkHandoverPromotionSummaries = new List<SdkHandoverPromotionSummary>();
        public List<SdkHandoverPayment> SdkHandoverPayments = new List<SdkHandoverPayment>();

        public SdkHandover()
        {
        }

        public long CashierId { get; set; }
        public string StartDatetime { get; set; }
        public string EndDatetime { get; set; }
        public int OddNum { get; set; }
        public int StoreOddNum { get; set; }
        public int NetOddNum { get; set; }
        public int BackOddNum { get; set; }
        public decimal SaleAmount { get; set; }
        public decimal BackAmount { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal ServiceAmount { get; set; }
        public decimal CreditAmount { get; set; }
        public decimal RealCash { get; set; }
        public decimal RevolvingAmount { get; set; }
        public decimal ChargeAmount { get; set; }
        public decimal GiftAmount { get; set; }
        public decimal IncomeExpenseAmount { get; set; }
    }
}
