/*
 * Backs a popup with two bindable flags and a close command: IsOpen starts true, and CloseCommand
 * sets it to false so a bound view can hide itself. Both setters raise PropertyChanged only when
 * the value actually changes.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using log4net;
using System.Reflection;



internal sealed class PopupViewModel : ViewModelBase
{
    protected ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    #region 彈出框開關

    private bool _isOpen = true;
    public bool IsOpen
    {
        get
        {
            return _isOpen;
        }
        set
        {
            if (_isOpen != value)
            {
                _isOpen = value;
                this.RaisePropertyChanged(() => this.IsOpen);
            }
        }
    }

    #endregion


    #region 是否成功

    /// <summary>
    /// Starts false and is changed only from outside this class.
    /// </summary>
    private bool _successed = false;
    public bool Successed
    {
        get
        {
            return _successed;
        }
        set
        {
            if (_successed != value)
            {
                _successed = value;
                this.RaisePropertyChanged(() => this.Successed);
            }
        }
    }

    #endregion



    #region 執行命令綁定

    private RelayCommand _closeCommand;
    public PopupViewModel()
    {

        // Runs through ExecuteCloseCommand to ClosePop. It has no CanExecute predicate, so it is
        // always enabled.
        this.CloseCommand = new RelayCommand(this.ExecuteCloseCommand
            
            , false);
    }
    public RelayCommand CloseCommand
    {
        get
        {
            return _closeCommand;
        }

        private set
        {
            _closeCommand = value;
        }
    }

    private void ClosePop()
    {

        this.IsOpen = false;

    }

    private void ExecuteCloseCommand()
    {
        this.ClosePop();
    }



    #endregion
}
