/*
 * Adds one long value to the shared API response, stored and read back through a plain setter and
 * getter.
 */
using Dortetia.Pos.App.Sdk.Model;
using Dortetia.Pos.App.Sdk.Response;
using Dortetia.Pos.App.Sdk.Util;

internal sealed class IncomeExpensesRecordResponse : ApiResponse
{
    /// <summary>
    /// Stays zero until SetNumericValue is called, since neither constructor sets it.
    /// </summary>
    private long numericValue;

    public IncomeExpensesRecordResponse()
    {
    }

    public IncomeExpensesRecordResponse(bool success, string message)
        : base(success, message)
    {
    }

    public long GetNumericValue()
    {
        return numericValue;
    }

    public void SetNumericValue(long value)
    {
        numericValue = value;
    }
}
