using Newtonsoft.Json;
using System;

/// <summary>
/// Json处理类，对于double类型实行对应的字符串格式格式化（保留3位小数)
/// </summary>
internal class DoubleFormatConverter : Newtonsoft.Json.Converters.CustomCreationConverter<double>
{
    /// <summary>
    /// 小数位数
    /// </summary>
    private int m_Digits;

    /// <summary>
    /// 构造函数(小数截取)
    /// </summary>
    public DoubleFormatConverter()
    {
        // With no argument the converter uses 3 decimal places.
        this.SetDecimalPlaces(3);
    }
    /// <summary>
    /// 构造函数(小数截取)
    /// </summary>
    /// <param name="digits">截取小数位数</param>
    public DoubleFormatConverter(int digits)
    {
        this.SetDecimalPlaces(digits);
    }
    public virtual int GetDecimalPlaces() { return m_Digits; }
    private void SetDecimalPlaces(int digits)
    {
        this.m_Digits = digits;
    }

    /// <summary>
    /// 是否支持写入
    /// </summary>
    public override bool CanWrite
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// 创建对象
    /// </summary>
    /// <param name="objectType">对象类型</param>
    /// <returns>创建结果。该方法不创建对象,仅仅返回默认值 double = 0</returns>
    public override double Create(Type objectType)
    {
        // Reading JSON is not customised; this fallback gives 0.0.
        return 0.0;
    }

    /// <summary>
    /// 序列化到Json
    /// </summary>
    /// <param name="writer">Json编写器</param>
    /// <param name="value">序列化的对象</param>
    /// <param name="serializer">序列化方法</param>
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        string doubleString = null;
        // The value must be a boxed double; any other type throws an InvalidCastException at this
        // cast.
        double doubleValue = (double)value;
        // "F" rounds to a fixed number of places, so with 3 digits 2.5 becomes "2.500" and 1.23456
        // becomes "1.235"; the formatting follows the current culture.
        doubleString = doubleValue.ToString($"F{this.GetDecimalPlaces()}");
        // The number is written as a JSON string, not as a number, so readers see "2.500" in
        // quotes.
        writer.WriteValue(doubleString);
    }
}
