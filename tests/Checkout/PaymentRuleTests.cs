using App.Customers;
using Xunit;

public class PaymentRuleTests
{
    /// <summary>
    /// Next (PaymentViewModel.CanNext) and confirm (TicketPaymentViewModel.CanConfirm) need a
    /// validated ticket: every checked amount seen by the payment screen and none negative, so a
    /// ticket whose payments leave a negative change cannot be paid.
    /// </summary>
    [Fact]
    public void ATicketIsPayableOnceItsAmountsAreCheckedAndTheChangeIsNotNegative()
    {
        SaleTicket ticket = new SaleTicket { TotalOriginalAmount = 120m, TotalAmount = 100m, TakeMoney = 90m, ChangeMoney = -10m };
        Assert.Null(ticket["TotalOriginalAmount"]);
        Assert.Null(ticket["TotalAmount"]);
        Assert.Null(ticket["TakeMoney"]);
        Assert.False(ticket.IsValidated);

        Assert.NotNull(ticket["ChangeMoney"]);
        Assert.False(ticket.IsValidated);

        ticket.TakeMoney = 150m;
        ticket.ChangeMoney = 50m;
        Assert.Null(ticket["ChangeMoney"]);
        Assert.True(ticket.IsValidated);
    }

    /// <summary>
    /// The whole-order discount dialog: confirming with nothing chosen means full price (100);
    /// "clear decimal" leaves no discount and asks the payment screen to cut the total's fraction.
    /// </summary>
    [Fact]
    public void TheDiscountDialogConfirmsFullPriceOrClearingTheDecimals()
    {
        DiscountDialogViewModel dialog = new DiscountDialogViewModel();
        dialog.OkCommand.Execute(null);
        Assert.Equal(100m, dialog.Discount);
        Assert.False(dialog.ClearDecimal);
        Assert.True(dialog.Successed);
        Assert.False(dialog.IsOpen);

        DiscountDialogViewModel wipe = new DiscountDialogViewModel { ClearDecimal = true };
        wipe.OkCommand.Execute(null);
        Assert.Null(wipe.Discount);
        Assert.True(wipe.ClearDecimal);
        Assert.True(wipe.Successed);
    }
}
