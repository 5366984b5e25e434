/// <summary>
/// 计数器
/// </summary>
internal sealed class Counter
{
    /// <summary>
    /// 当前值
    /// </summary>
    private int _value;

    /// <summary>
    /// 获取当前值
    /// </summary>
    /// <returns>当前值</returns>
    public int GetValue()
    {
        // Any int is kept as given, negatives included; there is no bounds check.
        return _value;
    }

    /// <summary>
    /// 设置当前值
    /// </summary>
    /// <param name="value">新值</param>
    public void SetValue(int value)
    {
        _value = value;
    }
}
