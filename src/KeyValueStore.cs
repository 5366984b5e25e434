using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 报表选项参数缓存区
/// </summary>
internal sealed class KeyValueStore
{
  // String => Option<Type>
  // 所有的通用查询条件都添加到此集合内
  private readonly Dictionary<String, Object> options = new Dictionary<string, Object>();

  public KeyValueStore()
  {
  }

  /// <summary>
  /// 内部帮助器都是调用此帮助器支持，以避免类型错误
  /// </summary>
  private T GetTypedValue<T>(String xKey, Type xType)
  {
    // Callers check the key first; the indexer throws KeyNotFoundException for a missing key.
    Object old = this.options[xKey];
    if (old != null)
    {
      Type type = old.GetType();

      // The type must match exactly, so a subclass or a boxed Int32 asked for as Int64 throws. A
      // stored null skips the check and casts to T's default for reference types, but throws for
      // value types.
      if (type != xType)
        throw new InvalidOperationException(String.Format(
          "Option of name: {0}'s actual type is '{1}', but you want '{2}'", xKey, type, xType));
    }

    return (T)old;
  }
  #region Binding worker
  /// <summary>
  /// 获取当前缓存集合的所有键
  /// </summary>
  public String[] GetKeys()
  {
    return this.options.Keys.ToArray();
  }

  /// <summary>
  /// 读取指定键的值
  /// </summary>
  /// <param name="xKey">Db.Options.Key</param>
  public Object GetValue(String xKey)
  {
    if (!this.options.ContainsKey(xKey))
      throw new ArgumentException(String.Format(
        "Option of name '{0}' is not exists", xKey));

    return this.options[xKey];
  }

  /// <summary>
  /// 读取Value
  /// </summary>
  public T GetRequiredValue<T>(String xKey, Type xType)
  {
    if (!this.options.ContainsKey(xKey))
      throw new ArgumentException(String.Format(
        "Option of name '{0}' is not exists", xKey));

    return this.GetTypedValue<T>(xKey, xType);
  }

  /// <summary>
  /// Get value by xKey, 找不到则返回xValue
  /// </summary>
  public T GetOptionalValue<T>(String xKey, Type xType, T xValue)
  {
    // The fallback applies only to a missing key; a key that is present with the wrong type still
    // throws.
    if (!this.options.ContainsKey(xKey))
      return xValue;

    return this.GetTypedValue<T>(xKey, xType);
  }

  /// <summary>
  /// Get value by xKey, 找不到则返回xValue
  /// </summary>
  public Object GetValueOrFallback(String xKey, Object xValue)
  {
    if (!this.options.ContainsKey(xKey))
      return xValue;

    return this.options[xKey];
  }

  /// <summary>
  /// 检查指定Option是否存在于当前缓存集合中
  /// </summary>
  /// <param name="xKey">Db.Options.Key</param>
  public Boolean ContainsKey(String xKey)
  {
    return this.options.ContainsKey(xKey);
  }

  /// <summary>
  /// 配置报表查询参数
  /// </summary>
  public void Add(String xKey, Object xValue)
  {
    // Adding an existing key throws ArgumentException; Remove it first to replace a value.
    this.options.Add(xKey, xValue);
  }

  /// <summary>
  /// 移除一个报表查询参数
  /// </summary>
  public void Remove(String xKey)
  {
    // Removing a missing key is ignored.
    if (this.ContainsKey(xKey))
      this.options.Remove(xKey);
  }

  /// <summary>
  /// 查询所有的报表查询参数
  /// </summary>
  public Dictionary<String, Object> AsDictionary()
  {
    // Returns the live dictionary, so changes made by the caller alter this store.
    return this.options;
  }
  #endregion

  /// <summary>
  /// 导出字符串形式值
  /// </summary>
  public override string ToString()
  {
    // Dictionary does not override ToString, so this gives its type name, not its contents.
    return this.options.ToString();
  }
}
