/// <summary>
/// A DoubleFormatConverter whose GetDecimalPlaces override always reports zero decimal places.
/// </summary>
internal sealed class ZeroCodeProvider : DoubleFormatConverter
{
    public ZeroCodeProvider()
    {
    }

    public override int GetDecimalPlaces()
    {
        return 0;
    }
}
