/*
 * Holds the state of a yes/no confirmation dialog that a view binds to: the message, the title,
 * the two button captions, whether it is open and whether the user confirmed. The view runs
 * OkCommand or CloseCommand. Both end by setting IsOpen to false, but of the two only OK first
 * sets Successed to true. A caller watching IsOpen can therefore read Successed once IsOpen turns
 * false to learn which button was pressed.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;

/// <summary>
/// 二次确认的ViewModel
/// </summary>
internal sealed class ConfirmDialogViewModel : ViewModelBase
{
    #region Fields

    /// <summary>
    /// Starts true, so the dialog counts as open from construction; Successed starts false and
    /// stays false if the dialog is closed any other way.
    /// </summary>
    private Boolean _IsOpen = true;
    private bool _Successed;
    private String _Title;
    private string _Content = String.Empty;
    private String _OkContent;
    private RelayCommand _CloseCommand;
    private RelayCommand _OkCommand;
    private string _CancelContent;

    #endregion

    #region Ctors
    public ConfirmDialogViewModel(string title,
        string content,
        string okContent,
        string cancelContent)
    {
        // The false argument is MvvmLight's keepTargetAlive option, so each command holds its
        // handler weakly; this instance owns both commands, so the handlers live as long as they
        // do.
        this.CloseCommand = new RelayCommand(this.CloseAction, false);
        this.OkCommand = new RelayCommand(this.OkAction, false);

        this.Title = title;
        this.Content = content;
        this.OkContent = okContent;
        this.CancelContent = cancelContent;
    }

    /// <summary>
    /// Fills both button captions from the string table. The one-argument constructor below also
    /// supplies the title, so every constructor ends in the four-argument one.
    /// </summary>
    public ConfirmDialogViewModel(string title,
        string content)
        : this(title, content, StringTable.Get(-923102543), StringTable.Get(-923102532))
    { }

    public ConfirmDialogViewModel(string content)
        : this(StringTable.Get(-923102549), content)
    { }
    #endregion

    #region Properties

    public Boolean IsOpen
    {
        get { return _IsOpen; }
        set
        {
            // Each setter raises PropertyChanged only when the value really changes, so assigning
            // the same value again sends no notification to the view.
            if (this._IsOpen != value)
            {
                this._IsOpen = value;
                this.RaisePropertyChanged(() => this.IsOpen);
            }
        }
    }
    public bool Successed
    {
        get { return _Successed; }
        set
        {
            if (this._Successed != value)
            {
                this._Successed = value;
                this.RaisePropertyChanged(() => this.Successed);
            }
        }
    }
    public String Title
    {
        get { return _Title; }
        set
        {
            if (this._Title != value)
            {
                this._Title = value;
                this.RaisePropertyChanged(() => this.Title);
            }
        }
    }
    public String Content
    {
        get { return _Content; }
        set
        {
            if (this._Content != value)
            {
                this._Content = value;
                this.RaisePropertyChanged(() => this.Content);
            }
        }
    }

    public String OkContent
    {
        get { return _OkContent; }
        set
        {
            if (this._OkContent != value)
            {
                this._OkContent = value;
                this.RaisePropertyChanged(() => this.OkContent);
            }
        }
    }

    public String CancelContent
    {
        get { return _CancelContent; }
        set
        {
            if (this._CancelContent != value)
            {
                this._CancelContent = value;
                this.RaisePropertyChanged(() => this.CancelContent);
            }
        }
    }

    #endregion

    #region Commands

    public RelayCommand CloseCommand
    {
        get { return _CloseCommand; }
        private set { _CloseCommand = value; }
    }

    public RelayCommand OkCommand
    {
        get { return _OkCommand; }
        private set { _OkCommand = value; }
    }

    #endregion

    #region Actions

    private void Close()
    {
        this.IsOpen = false;
    }

    private void Ok()
    {
        //成功操作
        this.Successed = true;

        // Successed is set before closing, so anything reacting to IsOpen becoming false already
        // sees the confirmed result.
        this.Close();
    }

    #endregion

    #region CommandAction

    private void CloseAction()
    {
        this.Close();
    }

    private void OkAction()
    {
        this.Ok();
    }

    #endregion
}
