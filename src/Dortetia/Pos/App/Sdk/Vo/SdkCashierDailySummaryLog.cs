/*
 * Holds one cashier's summarized sales, recharge, refund, pass and visitor totals for a date range
 * as plain properties. Two of the properties are lists of per-payment-method amounts.
 * ToRechargeString and OtherPaymethodTotalAmountsString turn each list into one line of text
 * through GetPaymethodTotalAmountStr. That helper merges codes 11 and 15 into one entry, and 13
 * and 14 into another, before rendering each entry with CustomPaymethodTotalAmount.ToString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace Dortetia.Pos.App.Sdk.Vo
{
    /// <summary>
    /// 收银员日报表
    /// 每收银员、每日期、每个汇总类别一条记录
    /// </summary>
    [Serializable]
    public class SdkCashierDailySummaryLog : BaseSdkVO
    {
        /// <summary>
        /// Runs the parameterless base constructor, so a new log has Id 0, is enabled and has empty
        /// date strings; both lists start as null.
        /// </summary>
        public SdkCashierDailySummaryLog()
        {
        }

        /// <summary>
        /// 日期范围－起始日期
        /// yyyy-MM-dd HH:mm:ss
        /// </summary>
        public String StartDate { get; set; }

        /// <summary>
        /// 日期范围－结束日期
        /// yyyy-MM-dd HH:mm:ss
        /// </summary>
        public String EndDate { get; set; }

        /// <summary>
        /// 收银员ID
        /// </summary>
        public long CashierId { get; set; }

        /// <summary>
        /// 收银员姓名
        /// </summary>
        public String CashierName { get; set; }

        /// <summary>
        /// 消费总金额
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// 消费总数量
        /// </summary>
        public decimal TotalQuantity { get; set; }

        /// <summary>
        /// 消费总利润
        /// </summary>
        public decimal TotalProfit { get; set; }

        /// <summary>
        /// 通票收款
        /// </summary>
        public decimal TotalAmountPassProduct { get; set; }

        /// <summary>
        /// 总充值金额
        /// </summary>
        public decimal TotalRechargeMoney { get; set; }

        /// <summary>
        /// 总赠送金额
        /// </summary>
        public decimal TotalGiftMoney { get; set; }

        /// <summary>
        /// May be null or empty, in which case ToRechargeString yields the fixed text "无".
        /// </summary>
        public List<CustomPaymethodTotalAmount> RechargeAmountList { get; set; }

        public String ToRechargeString() {
            return GetPaymethodTotalAmountStr(RechargeAmountList);
        }

        /// <summary>
        /// 总退单金额
        /// </summary>
        public decimal RefundTotalAmount { get; set; }

        /// <summary>
        /// 总现金收款
        /// </summary>
        public decimal TotalAmountCash { get; set; }

        /// <summary>
        /// 储蓄卡收款
        /// </summary>
        public decimal TotalAmountSavingCard { get; set; }

        /// <summary>
        /// 信用卡收款
        /// </summary>
        public decimal TotalAmountCard { get; set; }

        public List<CustomPaymethodTotalAmount> OtherPaymethodTotalAmounts { get; set; }

        /// <summary>
        /// Same rendering as ToRechargeString, applied to the other-payment-method list.
        /// </summary>
        public string OtherPaymethodTotalAmountsString() {
            return GetPaymethodTotalAmountStr(OtherPaymethodTotalAmounts);
        }

        /// <summary>
        /// 总购买多项通票服务次数
        /// </summary>
        public int BuyPassProductTimes { get; set; }

        /// <summary>
        /// 总购买多项通票总金额
        /// </summary>
        public decimal BuyPassProductTotalAmount { get; set; }

        /// <summary>
        /// 总消费多项通票服务次数
        /// </summary>
        public int DelPassProductTimes { get; set; }

        /// <summary>
        /// 总进店人次
        /// </summary>
        public int InStoreTicketCount { get; set; }

        /// <summary>
        /// 总离店人次
        /// </summary>
        public int OutStoreTicketCount { get; set; }

        /// <summary>
        /// 进店总消费金额
        /// </summary>
        public decimal InStoreSpendTotalAmount { get; set; }

        /// <summary>
        /// 进店客人数
        /// </summary>
        public int InStorePeopleCount { get; set; }

        /// <summary>
        /// 进店人均消费金额
        /// </summary>
        public decimal InStoreAverageSpend { get; set; }

        /// <summary>
        /// 官网订单－销售总额
        /// </summary>
        public decimal TotalAmountWebOrder { get; set; }

        /// <summary>
        /// 总充值售卡金额
        /// </summary>
        public decimal TotalRechargeShoppingCardMoney { get; set; }

        /// <summary>
        /// 赠送售卡金额
        /// </summary>
        public decimal TotalGiftShoppingCardMoney { get; set; }

        private String ToOtherPaymethodTotalAmountString() {
            return String.Empty;
        }

        /// <summary>
        /// Builds the display text for a payment list. For example, the input {11: 10}, {12: 3},
        /// {15: 5} gives the code-12 entry first, then one merged entry with code 11 and total 15.
        /// That renders as the code-12 label and ":3、", then the code-11 label and ":15", with the
        /// last separator trimmed.
        /// </summary>
        private String GetPaymethodTotalAmountStr(List<CustomPaymethodTotalAmount> list) {
            if (list == null || list.Count <= 0) {
                return "无";
            }

            // Merged entries are new objects, so the input items keep their own totals. A merged
            // entry takes the code of the first matching item, which renders the same label as its
            // partner code.
            CustomPaymethodTotalAmount combineDcbAmount = null;
            CustomPaymethodTotalAmount combineDebitCard = null;
            List<CustomPaymethodTotalAmount> combineList = new List<CustomPaymethodTotalAmount>();

            foreach (CustomPaymethodTotalAmount amount in list) {
                switch (amount.PayMethodCode) {
                    case 11:
                    case 15:
                        if (combineDebitCard == null) {
                            combineDebitCard = new CustomPaymethodTotalAmount { PayMethodCode = amount.PayMethodCode, TotalAmount = amount.TotalAmount };
                        }
                        else {
                            combineDebitCard.TotalAmount += amount.TotalAmount;
                        }
                        break;
                    case 13:
                    case 14:
                        if (combineDcbAmount == null) {
                            combineDcbAmount = new CustomPaymethodTotalAmount { PayMethodCode = amount.PayMethodCode, TotalAmount = amount.TotalAmount };
                        }
                        else {
                            combineDcbAmount.TotalAmount += amount.TotalAmount;
                        }
                        break;
                    default:
                        // Other codes are added as the same objects, in input order and ahead of
                        // the merged entries; duplicates among them are not combined.
                        combineList.Add(amount);
                        break;
                }
            }
            // The 11/15 group is appended before the 13/14 group, wherever they appeared in the
            // input.
            if (combineDebitCard != null) {
                combineList.Add(combineDebitCard);
            }
            if (combineDcbAmount != null) {
                combineList.Add(combineDcbAmount);
            }

            StringBuilder sb = new StringBuilder();
            foreach (CustomPaymethodTotalAmount item in combineList) {
                sb.Append(item.ToString());
            }
            // Drops the separator left by the last segment. The builder cannot be empty here,
            // because a non-empty input always yields at least one entry.
            sb.Length--;

            return sb.ToString();
        }
    }
}
