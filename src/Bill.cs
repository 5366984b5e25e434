/*
 * Holds one bill's data in public fields: ticket, product and supplier ids, amount, discount and
 * an active flag, plus a list of lines.
 */
using System.Collections.Generic;

/// <summary>
/// bill data
/// </summary>
internal sealed class Bill
{
    #region FIELDS
    public long Id;
    public long TicketId;
    public decimal Amount;
    public decimal Discount;
    public long ProductId;
    public bool IsActive;
    public long SupplierId;
    /// <summary>
    /// Starts as an empty list, so it is never null on a new Bill.
    /// </summary>
    public List<ExportBundle> Lines = new List<ExportBundle>();
    #endregion

    #region CONSTRUCTORS
    /// <summary>
    /// constructor
    /// </summary>
    public Bill()
    {
    }
    #endregion
}
