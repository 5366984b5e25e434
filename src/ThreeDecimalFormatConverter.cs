/// <summary>
/// Supplies three decimal places to the DoubleFormatConverter base class.
/// </summary>
sealed class ThreeDecimalFormatConverter : DoubleFormatConverter
{
	public override int GetDecimalPlaces()
	{
		return 3;
	}
}
