///  <summary>
///  整数值容器
///  </summary>
internal sealed class IntHolder2
{
    /// <summary>
    /// Starts at zero; GetValue and SetValue read and write it with no checks or locking.
    /// </summary>
    private int m_value;

    public int GetValue()
    {
        return m_value;
    }

    public void SetValue(int value)
    {
        m_value = value;
    }
}
