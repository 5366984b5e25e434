/*
 * Mutable fields for a ticket query: time range, paging, sort direction, amount bounds,
 * breakdowns.
 */
using System.Collections.Generic;

sealed class TicketQuery
{
    public long StartTime;
    public long EndTime;
    public int PageIndex;
    public int PageSize;
    public bool IsDescending;
    public long MinAmount;
    public long MaxAmount;
    public List<AmountBreakdown> Tickets;
}
