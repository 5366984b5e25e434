/// <summary>
/// 取单对话框选择的操作
/// </summary>
internal enum HangOrderOperateType
{
    None,
    /// <summary>
    /// 追加商品到挂单
    /// </summary>
    AddOrderItem,
    /// <summary>
    /// 编辑挂单
    /// </summary>
    Edit,
    /// <summary>
    /// 取单结账
    /// </summary>
    Cash,
    /// <summary>
    /// 合并结账
    /// </summary>
    MergeCash
}
