/// <summary>
/// Fixes the decimal places reported to DoubleFormatConverter at two.
/// </summary>
internal sealed class KindProvider : DoubleFormatConverter
{
	public override int GetDecimalPlaces()
	{
		return 2;
	}
}
