/// <summary>
/// 对话框选择的操作：保存（本地）、提交（上传）、取消等
/// </summary>
internal enum OperateKind
{
    SAVE = 0,
    SUBMIT = 1,
    CANCEL = 2,
    RECOVER = 3,
    SUBMIT_ZERO = 4,
    AllSubmit = SUBMIT,
    ADD = SAVE,
    Save = SAVE,
    Submit = SUBMIT,
    ZeroSubmit = SUBMIT_ZERO,
}
