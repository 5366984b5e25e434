/*
 * Backs a confirmation dialog that holds an editable Remarks text and three commands: close, save
 * and submit. Save and submit record their choice in Operate, set the base class's Successed flag,
 * then close the dialog by setting IsOpen to false, while close only clears IsOpen. Submit can run
 * only while HasFrontendOrderGoodsAuth is true.
 */
using MahApps.Metro.Controls.Dialogs;
using GalaSoft.MvvmLight.CommandWpf;

#region ProductRequestConfirmViewModel

///<summary>
///ProductRequestConfirmViewModel
///</summary>
internal sealed class ProductRequestConfirmViewModel : SettingsViewModelBase
{
    #region MemberVariables
    private string _Remarks;
    private OperateKind _Operate;
    private RelayCommand _CloseCommand;
    private RelayCommand _SaveCommand;
    private RelayCommand _SubmitCommand;
    #endregion

    #region Constructors
    ///<summary >
    ///Constructor
    ///</summary >
    public ProductRequestConfirmViewModel(IDialogCoordinator _dialogCoordinator, string remarks)
        : base(_dialogCoordinator)
    {
        // Set through the property, so a change notification fires unless remarks equals the
        // field's initial null.
        this.Remarks = remarks;
        this.CloseCommand = new RelayCommand(OnCloseCommandExecute, false);
        this.SaveCommand = new RelayCommand(OnSaveCommandExecute, false);
        // Only SubmitCommand has a CanExecute check; close and save can always run.
        this.SubmitCommand = new RelayCommand(OnSubmitCommandExecute, OnSubmitCommandCanExecute, false);
    }
    #endregion

    #region Properties
    /// <summary>
    /// Remarks
    /// </summary>
    public string Remarks
    {
        get { return this._Remarks; }
        set
        {
            // Skips both the assignment and the notification when the value is unchanged.
            if (this._Remarks != value)
            {
                this._Remarks = value;
                this.RaisePropertyChanged(() => this.Remarks);
            }
        }
    }
    /// <summary>
    /// Operate
    /// </summary>
    public OperateKind Operate
    {
        get { return this._Operate; }
        set
        {

            // Raises no change notification, unlike Remarks.
            this._Operate = value;
        }
    }


    public RelayCommand CloseCommand
    {
        get { return this._CloseCommand; }
        private set
        {

            this._CloseCommand = value;
        }
    }


    public RelayCommand SaveCommand
    {
        get { return this._SaveCommand; }
        private set
        {

            this._SaveCommand = value;
        }
    }


    public RelayCommand SubmitCommand
    {
        get { return this._SubmitCommand; }
        private set
        {

            this._SubmitCommand = value;
        }
    }
    #endregion

    #region MemberMethods
    private void Close()
    {
        this.IsOpen = false;
    }

    private void OnSaveCommand()
    {
        // Operate and Successed are set before Close, so both already hold their final values by
        // the time IsOpen turns false.
        this.Operate = OperateKind.SAVE;

        this.Successed = true;

        this.Close();
    }

    private void OnSubmitCommand()
    {
        this.Operate = OperateKind.SUBMIT;

        this.Successed = true;

        this.Close();
    }

    private void OnCloseCommandExecute()
    {
        // Leaves Operate and Successed as they were.
        this.Close();
    }


    private void OnSaveCommandExecute()
    {
        this.OnSaveCommand();
    }


    private void OnSubmitCommandExecute()
    {
        this.OnSubmitCommand();
    }


    private bool OnSubmitCommandCanExecute()
    {
        return HasFrontendOrderGoodsAuth;
    }
    #endregion
}
#endregion
