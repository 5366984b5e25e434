/// <summary>
/// Holds one cashier's totals split into cash, card and other amounts, plus an AmountCriteria and
/// the cashier's id; the constructor stores voucherAmount as OtherAmount.
/// </summary>
sealed class CashierTotals
{
    public decimal CashAmount;
    public decimal CardAmount;
    public decimal OtherAmount;
    public AmountCriteria Cashier;
    /// <summary>
    /// 经办人
    /// </summary>
    public long CashierId;


    public CashierTotals(long operatorId,decimal cashAmount,decimal cardAmount,decimal voucherAmount,AmountCriteria countMoney)
    {
        CashierId = operatorId;
        CashAmount = cashAmount;
        CardAmount = cardAmount;
        OtherAmount = voucherAmount;
        Cashier = countMoney;
    }
}
