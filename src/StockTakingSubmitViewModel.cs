/*
 * Backs the confirmation step when submitting a stock taking, offering close, zero submit and full
 * submit. Both submit commands record their OperateKind, set Successed and close the dialog. After
 * it closes, the caller reads Operate to see which submit was chosen, while a plain close leaves
 * Successed as it was. Both submit commands are enabled only while HasStockTakingAuth is true.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MahApps.Metro.Controls.Dialogs;
using System;

/// <summary>
/// 确认的ViewModel
/// </summary>
internal sealed class StockTakingSubmitViewModel : SettingsViewModelBase
{
    #region Fields

    private String _Remarks;
    private int _TotalQuantity;
    private int _TotalTakingQuantity;
    private int _TotalNotTakingQuantity;
    private OperateKind _Operate;
    private RelayCommand _CloseCommand;
    private RelayCommand _ZeroSubmitCommand;
    private RelayCommand _SubmitCommand; 

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="StockTakingSubmitViewModel"/> class.
    /// </summary>
    /// <param name="dialogCoordinator">对话符协作器</param>
    public StockTakingSubmitViewModel(IDialogCoordinator dialogCoordinator)
        : base(dialogCoordinator)
    {
        this.CloseCommand = new RelayCommand(this.CloseAction, false);
        // With a can-execute check, CommandWpf's RelayCommand ties CanExecuteChanged to WPF's
        // CommandManager, so the view re-queries the permission check by itself.
        this.ZeroSubmitCommand = new RelayCommand(this.ZeroSubmitAction, this.ZeroSubmitCanExec, false);
        this.SubmitCommand = new RelayCommand(this.SubmitAction, this.SubmitCanExec, false);
    }

    #region Properties

    public String Remarks
    {
        get { return _Remarks; }
        set
        {
            if (this._Remarks != value)
            {
                this._Remarks = value;
                this.RaisePropertyChanged(() => this.Remarks);
            }
        }
    }

    /// <summary>
    /// The three totals and Operate are plain properties with no change notification, so a value
    /// set after the view binds is not pushed to it.
    /// </summary>
    public int TotalQuantity
    {
        get { return _TotalQuantity; }
        set { _TotalQuantity = value; }
    }

    public int TotalTakingQuantity
    {
        get { return _TotalTakingQuantity; }
        set { _TotalTakingQuantity = value; }
    }

    public int TotalNotTakingQuantity
    {
        get { return _TotalNotTakingQuantity; }
        set { _TotalNotTakingQuantity = value; }
    }

    public OperateKind Operate
    {
        get { return _Operate; }
        set { _Operate = value; }
    }

    public RelayCommand CloseCommand
    {
        get { return _CloseCommand; }
        private set { _CloseCommand = value; }
    }

    public RelayCommand ZeroSubmitCommand
    {
        get { return _ZeroSubmitCommand; }
        private set { _ZeroSubmitCommand = value; }
    }

    public RelayCommand SubmitCommand
    {
        get { return _SubmitCommand; }
        private set { _SubmitCommand = value; }
    }

    #endregion

    #region Action

    private void Close()
    {
        this.IsOpen = false;
    }

    private void ZeroSubmitActionWork()
    {
        // Operate is set before Successed and the close, so anything reacting to the dialog
        // closing already sees which submit was chosen.
        this.Operate = OperateKind.ZeroSubmit;

        this.Successed = true;

        this.Close();
    }

    private void AllSubmitActionWork()
    {
        this.Operate = OperateKind.AllSubmit;

        this.Successed = true;

        this.Close();
    }

    #endregion

    #region CommandAction

    private void CloseAction()
    {
        this.Close();
    }

    private void ZeroSubmitAction()
    {
        this.ZeroSubmitActionWork();
    }

    private bool ZeroSubmitCanExec()
    {
        // Both submit commands share this check; HasStockTakingAuth is inherited from the base
        // view model.
        return this.HasStockTakingAuth;
    }

    private void SubmitAction()
    {
        this.AllSubmitActionWork();
    }

    private bool SubmitCanExec()
    {
        return this.HasStockTakingAuth;
    }

    #endregion
}
