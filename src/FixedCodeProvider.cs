/// <summary>
/// A double format converter whose GetDecimalPlaces always returns five.
/// </summary>
internal sealed class FixedCodeProvider : DoubleFormatConverter
{
    public override int GetDecimalPlaces() { return 5; }
}
