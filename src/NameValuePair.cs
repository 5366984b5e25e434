/// <summary>
/// A simple key/value holder; the key is set through methods and the value through a property.
/// </summary>
internal sealed class NameValuePair
{

    /// <summary>
    /// 属性
    /// </summary>
    public static string[] DefaultKeys = { StringTable.edr(-923173437), StringTable.edr(-923173385), StringTable.edr(-923173397), StringTable.edr(-923173504) };

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    string keyText;
    public string GetKey()
    {
        return this.keyText;
    }
    public void SetKey(string key)
    {
        this.keyText = key;
    }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <value>The value.</value>
    string valueText;
    public string Value
    {
        get
        {
            return valueText;
        }
        set
        {
            this.valueText = value;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NameValuePair"/> class.
    /// </summary>
    public NameValuePair()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NameValuePair"/> class.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="value">Value.</param>
    public NameValuePair(string key, string value)
    {
        // Both values are stored as given, null included.
        this.SetKey(key);
        this.Value = value;
    }
}
