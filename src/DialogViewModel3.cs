/*
 * Backs a dialog that starts open and is closed through CloseCommand: the command runs
 * CloseDialogHandler, which calls Close, which sets IsOpen to false and so raises PropertyChanged
 * for the bound view. Successed is a second bindable flag with the same change-only notification.
 * The dialog coordinator is kept from the constructor in a read-only field.
 */
using System.Reflection;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using log4net;

using MahApps.Metro.Controls.Dialogs;

/// <summary>
/// 数据管理对话框
/// </summary>
sealed class DialogViewModel3 : ViewModelBase
{
    #region Fields

    /// <summary>
    /// 是否打开
    /// </summary>
    private bool _isOpen = true;

    /// <summary>
    /// 是否执行成功
    /// </summary>
    private bool _succesed;

    /// <summary>
    /// 对话框协调器
    /// </summary>
    private readonly IDialogCoordinator _dialogCoordinator;

    /// <summary>
    /// 关闭命令
    /// </summary>
    private RelayCommand _closeCommand;

    /// <summary>
    /// 日志记录器
    /// </summary>
    protected ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    #endregion

    #region Properties

    /// <summary>
    /// 获取或设置IsOpen属性值
    /// </summary>
    public bool IsOpen
    {
        get { return _isOpen; }
        set
        {
            if (_isOpen != value)
            {
                _isOpen = value;
                RaisePropertyChanged(() => IsOpen);
            }
        }
    }
    
    /// <summary>
    /// 执行状态
    /// </summary>
    public bool Successed
    {
        get { return _succesed; }
        set
        {
            if (_succesed != value)
            {
                _succesed = value;
                RaisePropertyChanged(() => Successed);
            }
        }
    }

    /// <summary>
    /// 获取或设置CloseCommand属性值
    /// </summary>
    public RelayCommand CloseCommand
    {
        get { return _closeCommand; }
        private set
        {
            _closeCommand = value;
        }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// 数据管理对话框构造函数
    /// </summary>
    /// <param name="dialogCoordinator">对话框协调器</param>
    public DialogViewModel3(IDialogCoordinator dialogCoordinator)
    {
        this._dialogCoordinator = dialogCoordinator;

        // Created without a CanExecute predicate, so the command is always enabled and each
        // execution closes the dialog.
        this.CloseCommand = new RelayCommand(() => this.CloseDialogHandler());
    }

    #endregion

    #region Methods

    /// <summary>
    /// 关闭对话框
    /// </summary>
    private void Close()
    {
        // Going through the property rather than the field is what raises the change notification;
        // writing _isOpen directly would leave the bound dialog open.
        this.IsOpen = false;
    }

    /// <summary>
    /// 关闭对话框处理器
    /// </summary>
    private void CloseDialogHandler()
    {
        this.Close();
    }

    #endregion
}
