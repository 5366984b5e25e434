/*
 * View model for a modal message dialog, bound by a view through IsOpen, Remark and two commands.
 * CloseCommand only sets IsOpen to false. OkCommand first sets Successed to true and then closes,
 * so code watching IsOpen can read Successed to tell a confirmation from a dismissal. IsOpen
 * starts as true, so the dialog counts as open from construction. Each property setter raises a
 * change notification only when the value actually changes.
 */
using log4net;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

/// <summary>消息模式对话框</summary>
internal sealed class ConfirmDialogViewModel2 : ViewModelBase
{
    #region  (字段)
    private bool isOpen = true;
    private bool successed;
    private string remark;
    private RelayCommand closeCommand;
    private RelayCommand okCommand;

    #endregion

    /// <summary>构造函数</summary>
    public ConfirmDialogViewModel2(string remark)
    {
        // Both commands are created with no CanExecute predicate, so they are always executable
        // while the dialog is shown.
        CloseCommand = new RelayCommand(() => Close(), false);
        OkCommand = new RelayCommand(() => Ok(), false);
        this.Remark = remark;
    }

    #region  属性
    /// <summary>获取或设置 是否打开</summary>
    public bool IsOpen
    {
        get { return this.isOpen; }
        set
        {
            // The equality guard means repeated assignments of the same value raise no
            // notification; closing twice raises IsOpen only once.
            if (isOpen != value)
            {
                isOpen = value;
                this.RaisePropertyChanged(() => IsOpen);
            }
        }
    }

    /// <summary>获取或设置 是否成功</summary>
    public bool Successed
    {
        get { return this.successed; }
        set
        {
            if (successed != value)
            {
                successed = value;
                this.RaisePropertyChanged(() => Successed);
            }
        }
    }

    /// <summary>获取或设置 说明文本</summary>
    public string Remark
    {
        get { return this.remark; }
        set
        {
            if (remark != value)
            {
                remark = value;
                this.RaisePropertyChanged(() => Remark);
            }
        }
    }

    /// <summary>获取或设置 命令对象 CloseCommand</summary>
    public RelayCommand CloseCommand
    {
        get { return this.closeCommand; }
        private set { this.closeCommand = value; }
    }

    /// <summary>获取或设置 命令对象 OkCommand</summary>
    public RelayCommand OkCommand
    {
        get { return this.okCommand; }
        private set { this.okCommand = value; }
    }
    #endregion

    #region  -方法-
    /// <summary>关闭</summary>
    private void Close()
    {
        this.IsOpen = false;
    }

    /// <summary>确定</summary>
    private void Ok()
    {
        // Successed is set before Close so that any handler reacting to IsOpen turning false
        // already sees Successed as true; swapping the two lines would let such a handler read
        // false.
        this.Successed = true;
        this.Close();
    }

    #endregion
}
