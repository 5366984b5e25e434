/// <summary>
/// Payment with sequence, amount and optional code; the helpers test the code for 1 or 2, and a
/// null code matches neither.
/// </summary>
sealed class PaymentInfo
{
    public int Sequence;
    public decimal Amount;
    public int? Code;

    public bool HasCodeOne()
    {
        return Code.HasValue && Code.Value == 1;
    }

    public bool HasCodeTwo()
    {
        return Code.HasValue && Code.Value == 2;
    }
}
