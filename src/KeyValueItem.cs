/*
 * Pairs a key, read and written through GetKey and SetKey rather than a property, with a Value
 * property; both are plain strings with no checks or defaults.
 */
using S = StringTable;

/// 键值项类。
internal sealed class KeyValueItem
{
    #region fields
    /// <summary>
    /// The key lives in fileField and the value in systemField.
    /// </summary>
    private string fileField;
    private string systemField;
    #endregion

    #region constructors
    public KeyValueItem()
    {
    }
    #endregion

    #region properties

    /// 键
    public string GetKey()
    {
        return fileField;
    }
    /// 键
    public void SetKey(string fileField)
    {
        this.fileField = fileField;
    }
    /// 值
    public string Value
    {
        get { return systemField; }
        set { systemField = value; }
    }
    #endregion
}
