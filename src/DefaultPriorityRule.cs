/// <summary>
/// 四位小数格式
/// </summary>
internal sealed class DefaultPriorityRule : DoubleFormatConverter
{
    public DefaultPriorityRule()
    {
    }

    /// <summary>
    /// Returns the constant 4, so this format keeps four decimal places.
    /// </summary>
    public override int GetDecimalPlaces()
    {
        return 4;
    }
}
