/*
 * Holds one shopping card ticket's data: the ticket id, the rule id it belongs to and an amount,
 * plus whatever EntityBase provides; the properties only store and return their fields, with no
 * checks.
 */
using App.Customers;
using log4net;

sealed class ShoppingCardTicket : EntityBase
{
    private long ticketId;
    private long shoppingCardRuleId;
    private decimal amount;
    public ShoppingCardTicket() { }

    /// <summary>
    /// 券Id
    /// </summary>
    public long TicketId
    {
        get
        {
            return ticketId;
        }
        set
        {
            ticketId = value;
        }
    }

    /// <summary>
    /// 购物卡规则Id
    /// </summary>
    public long ShoppingCardRuleId
    {
        get
        {
            return shoppingCardRuleId;
        }
        set
        {
            shoppingCardRuleId = value;
        }
    }

    /// <summary>
    /// 金额
    /// </summary>
    public decimal Amount
    {
        get
        {
            return amount;
        }
        set
        {
            amount = value;
        }
    }
}
