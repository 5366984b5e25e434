/// <summary>
/// Passes the given calculator to the shared OrderPipeline instance.
/// </summary>
internal sealed class StockTakingMessenger
{
    public static void Publish(ICalculator calculator)
    {
        OrderPipeline.GetInstance().SetCalculator(calculator);
    }
}
