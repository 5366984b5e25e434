using System.Reflection;
using System.Runtime.CompilerServices;
using App.Customers;
using Xunit;

/// <summary>
/// The ticket history's refund runs the reversal. The view model's constructor needs WPF (its toast
/// notifier), so the test reads its refund rule on an instance built without it.
/// </summary>
public class TicketRefundTests
{
    [Fact]
    public void ALockedTicketIsRefundedOnlyWithTheRightToReverseIt()
    {
        TicketRefundViewModel history = (TicketRefundViewModel)RuntimeHelpers.GetUninitializedObject(typeof(TicketRefundViewModel));
        SaleTicket ticket = new SaleTicket { IsLock = true };
        ticket.TicketPayments.Add(new TicketPayment { PayMethod = new PaymentType { Code = PaymentType.CODE_CASH }, Amount = 10m });
        typeof(TicketRefundViewModel).GetField("ticket", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(history, ticket);
        MethodInfo canRefund = typeof(TicketRefundViewModel).GetMethod("CanRefund", BindingFlags.NonPublic | BindingFlags.Instance);

        Assert.False((bool)canRefund.Invoke(history, null));
        history.CanReverseForLocked = true;
        Assert.True((bool)canRefund.Invoke(history, null));
    }
}
