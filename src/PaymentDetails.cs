/// <summary>
/// 支付明细查询条件
/// </summary>
sealed class PaymentDetails : PagingFilter
{
    /// <summary>
    /// These fields are read and written only through the Get/Set pairs below, which pass values
    /// through unchanged, including null.
    /// </summary>
    private string reference;
    private long? validUntilTicks;
    private string note;
    private string code;

    public PaymentDetails()
    {
    }

    public string GetReference()
    {
        return reference;
    }

    public void SetReference(string value)
    {
        reference = value;
    }

    /// <summary>
    /// PayMethod is an auto-property, unlike the other values, which use explicit getter and setter
    /// methods.
    /// </summary>
    public string PayMethod { get; set; }

    /// <summary>
    /// Returns validUntilTicks, the value stored by SetValidUntilTicks, or null if it was never
    /// set.
    /// </summary>
    public long? GetAmount()
    {
        return validUntilTicks;
    }

    public void SetValidUntilTicks(long? value)
    {
        validUntilTicks = value;
    }

    public string GetNote()
    {
        return note;
    }

    public void SetNote(string value)
    {
        note = value;
    }

    public string GetCode()
    {
        return code;
    }

    public void SetCode(string value)
    {
        code = value;
    }
}
