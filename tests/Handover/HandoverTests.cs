using System;
using System.Collections.Generic;
using System.Linq;
using App.Customers;
using Xunit;

/// <summary>
/// The cash slip, and the tickets and cash records a handover takes for its shift, on a SQLite file
/// that each test creates with the classes' own CREATE TABLE code.
/// </summary>
public sealed class HandoverTests : TempDatabase
{
    [Fact]
    public void CashSlipShowsTheCashierTheTypeAndTheAmountAsIncomeOrExpense()
    {
        CashRecord record = new CashRecord
        {
            Cashier = new Operator { Name = "Li", JobNumber = "007" },
            IncomeExpensesType = new ContentEntity { Content = "备用金" },
            IsInComeOrExpenses = true,
            Amount = 100m,
            Remark = "morning float"
        };

        string income = new CashFlowReceiptText(record).GetDescription();

        Assert.Contains("操作人:Li[007]" + Environment.NewLine + "收支类型:备用金" + Environment.NewLine + "收入吗：100" + Environment.NewLine, income);
        Assert.EndsWith("morning float" + Environment.NewLine, income);

        // An expense is stored with its sign flipped, and the slip prints it under the expense label.
        record.IsInComeOrExpenses = false;
        record.Amount = -50m;
        string expense = new CashFlowReceiptText(record).GetDescription();
        Assert.Contains("支出码：-50" + Environment.NewLine, expense);
        Assert.DoesNotContain("收入吗", expense);
    }

    [Fact]
    public void TheShiftsCashRecordsAreTheCashiersUnlockedOnesAndLockingThemQueuesThemForUpload()
    {
        CashRecordStore store = CashRecordStore.GetInstance();
        store.CreateTable(conn);
        store.Insert(Cash("c1", 9, 100m, false), conn);
        store.Insert(Cash("c2", 9, -30m, false), conn);
        store.Insert(Cash("c3", 9, 500m, true), conn);
        store.Insert(Cash("c4", 8, 70m, false), conn);

        List<CashRecord> shift = store.ListByCashierAndLock(9, false, conn);

        Assert.Equal(new[] { "c1", "c2" }, shift.Select(r => r.Uid).OrderBy(u => u));
        Assert.Equal(70m, shift.Sum(r => r.Amount));
        Assert.Equal(new[] { "c3" }, store.ListAllUids(conn));

        foreach (CashRecord record in shift)
        {
            record.IsLock = true;
            store.Update(record, conn);
        }
        Assert.Empty(store.ListByCashierAndLock(9, false, conn));
        Assert.Equal(new[] { "c1", "c2", "c3" }, store.ListAllUids(conn).OrderBy(u => u));
    }

    [Fact]
    public void TheShiftsTicketsAreTheCashiersEnabledUnlockedOnes()
    {
        // Ticket uids are text (GUIDs), and the ticket's flags read back as they were stored.
        OrderStore store = OrderStore.GetInstance();
        store.CreateTables(conn);
        store.InsertOrder(Ticket("t-1", 1, 9, 1, false), conn);
        store.InsertOrder(Ticket("t-2", 2, 9, 1, false), conn);
        store.InsertOrder(Ticket("t-3", 3, 9, 1, true), conn);
        store.InsertOrder(Ticket("t-4", 4, 8, 1, false), conn);
        store.InsertOrder(Ticket("t-5", 5, 9, 0, false), conn);

        List<SaleTicket> shift = store.FindOrdersByIdAndLockState(9, false, conn);

        Assert.Equal(new[] { "t-1", "t-2" }, shift.Select(t => t.Uid).OrderBy(u => u));
        Assert.Equal(25m, shift.Single(t => t.Uid == "t-1").TotalAmount);
        Assert.Equal(9, shift.Single(t => t.Uid == "t-2").Cashier.Id);
        Assert.True(shift.Single(t => t.Uid == "t-2").IsRefund);
        Assert.False(shift.Single(t => t.Uid == "t-1").IsRefund);
    }

    [Fact]
    public void TheHandoverDeletesTheCashiersTicketsAndNoOthers()
    {
        // SettlementStore hands DeleteOrder the cashier's id once the handover is written.
        OrderStore store = OrderStore.GetInstance();
        store.CreateTables(conn);
        store.InsertOrder(Ticket("t-1", 0, 9, 1, false), conn);
        store.InsertOrder(Ticket("t-2", 3, 9, 1, false), conn);
        store.InsertOrder(Ticket("t-3", 4, 8, 1, false), conn);
        store.InsertOrder(Ticket("t-4", 9, 8, 1, false), conn);

        store.DeleteOrder(9, conn);

        Assert.Empty(store.FindOrdersByIdAndLockState(9, false, conn));
        Assert.Equal(new[] { "t-3", "t-4" }, store.FindOrdersByIdAndLockState(8, false, conn).Select(t => t.Uid).OrderBy(u => u));
    }

    [Fact]
    public void TheShiftsRechargesAreTheCashiersOnesCreatedWithinTheShift()
    {
        RechargeRecordStore store = RechargeRecordStore.GetInstance();
        store.CreateTable(conn);
        store.InsertRecord(Recharge("r1", 9, "2024-01-02 09:00:00"), conn);
        store.InsertRecord(Recharge("r2", 9, "2024-01-02 11:00:00"), conn);
        store.InsertRecord(Recharge("r3", 8, "2024-01-02 11:00:00"), conn);
        store.InsertRecord(Recharge("r4", 9, "2024-01-03 11:00:00"), conn);

        List<RechargeViewModel> shift = store.FindRecordsByKeys(9, "2024-01-02 08:00:00", "2024-01-02 20:00:00", conn);

        Assert.Equal(new[] { "r2", "r1" }, shift.Select(r => r.Uid));
    }

    [Fact]
    public void TheRechargeQueryFiltersByTheCashierItIsGiven()
    {
        RechargeRecordStore store = RechargeRecordStore.GetInstance();
        store.CreateTable(conn);
        store.InsertRecord(Recharge("r1", 9, "2024-01-02 09:00:00"), conn);
        store.InsertRecord(Recharge("r2", 8, "2024-01-02 10:00:00"), conn);
        PaymentDetails query = new PaymentDetails();
        query.SetValidUntilTicks(9);
        query.SetNote("0");
        query.SetCode("10");

        Assert.Equal(new[] { "r1" }, store.FindRecordsByQuery(query, conn).Select(r => r.Uid));
    }

    private static RechargeViewModel Recharge(string uid, long cashierId, string created)
    {
        return new RechargeViewModel
        {
            Uid = uid, Enable = 1, CreatedDate = created, UpdatedDate = created, Datetime = created, RechargeType = "1", Status = 2,
            PayMethod = new PaymentType { Code = 1 }, Cashier = new Operator { Id = cashierId }, RechargeMoney = 100m
        };
    }

    private static CashRecord Cash(string uid, long cashierId, decimal amount, bool locked)
    {
        return new CashRecord
        {
            Uid = uid, Enable = 1, Cashier = new Operator { Id = cashierId }, Amount = amount, Datetime = "2024-01-02 10:00:00",
            PayMethodCode = 1, IncomeExpensesType = new ContentEntity { Id = 3 }, IsInComeOrExpenses = amount > 0, IsLock = locked
        };
    }

    private static SaleTicket Ticket(string uid, long id, long cashierId, int enable, bool locked)
    {
        return new SaleTicket
        {
            Uid = uid, Id = id, Enable = enable, CreatedDate = "2024-01-02 10:00:00", UpdatedDate = "2024-01-02 10:00:00", Datetime = "2024-01-02 10:0" + id + ":00", Cashier = new Operator { Id = cashierId },
            TotalAmount = 25m, IsLock = locked, IsRefund = id == 2
        };
    }
}
