/*
 * Backs a login dialog that checks a cashier's job number and password against stored operators
 * and a named permission. The constructor stores the permission key and a prompt message and wires
 * the close and login commands. The login command is enabled only while the base view model
 * reports valid input. A successful login stores the matched operator in Cashier, sets Successed
 * and closes the dialog by clearing IsOpen. A failure keeps the dialog open and shows an error
 * box.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using MahApps.Metro.Controls.Dialogs;

internal sealed class LoginDialogViewModel : SettingsViewModelBase
{
    private string jobNumber;
    private string password;
    private string msg;
    private string auth;
    private Operator cashier;
    private RelayCommand closeCommand;
    private RelayCommand loginCommand;

    public LoginDialogViewModel(IDialogCoordinator dialogCoordinator, string auth, string msg) : base(dialogCoordinator)
    {
        // Auth is the permission key later passed to Authorizer.HasPermission for the matched
        // operator.
        Auth = auth;
        Msg = msg;
        CloseCommand = new RelayCommand(new Action(OnClose), false);
        LoginCommand = new RelayCommand(new Action(OnLogin), new Func<bool>(CanLogin), false);
    }

    [RegularExpression("^[A-Za-z0-9]+$", ErrorMessage = "[工号]格式不正确！有效字符：A-Za-z0-9")]
    [Required(ErrorMessage = "[工号]不能为空！")]
    [StringLength(20, ErrorMessage = "[工号]最大允许20个字符！")]
    public string JobNumber
    {
        get { return jobNumber; }
        set
        {
            if (jobNumber != value)
            {
                jobNumber = value;
                RaisePropertyChanged(() => JobNumber);
            }
        }
    }

    [Required(ErrorMessage = "[密码]不能为空！")]
    [StringLength(20, ErrorMessage = "[密码]最大允许20个字符！")]
    public string Password
    {
        get { return password; }
        set
        {
            if (password != value)
            {
                password = value;
                RaisePropertyChanged(() => Password);
            }
        }
    }

    public string Msg
    {
        get { return msg; }
        set
        {
            if (msg != value)
            {
                msg = value;
                RaisePropertyChanged(() => Msg);
            }
        }
    }

    public string Auth
    {
        get { return auth; }
        set { auth = value; }
    }

    public Operator Cashier
    {
        get { return cashier; }
        set { cashier = value; }
    }

    public RelayCommand CloseCommand
    {
        get { return closeCommand; }
        private set { closeCommand = value; }
    }

    public RelayCommand LoginCommand
    {
        get { return loginCommand; }
        private set { loginCommand = value; }
    }

    /// <summary>
    /// Checks run in a fixed order, and the first one that fails sets the error: unknown job
    /// number, wrong password, operator not enabled, no front-end access, then missing Auth
    /// permission. Cashier is assigned only when no check failed. An exception is logged and its
    /// message becomes the error. Successed is set in finally, so it reflects the error text
    /// whether or not an exception occurred.
    /// </summary>
    private void Login()
    {
        string error = string.Empty;
        try
        {
            Operator found = Authorizer.GetByUid(JobNumber);
            if (found == null)
            {
                error = StringTable.Get(-923104280);
            }
            else if (!found.Password.Equals(Password))
            {
                error = StringTable.Get(-923104355);
            }
            else if (found.Enable != App.Customers.EntityBase.ENABLE_ENABLED)
            {
                error = StringTable.Get(-923104334);
            }
            else if (!found.HasFrontendAuth)
            {
                error = StringTable.Get(-922831263);
            }
            else if (!Authorizer.HasPermission(found.Id, Auth))
            {
                error = StringTable.Get(-922831358);
            }
            if (string.IsNullOrWhiteSpace(error))
            {
                Cashier = found;
            }
        }
        catch (Exception ex)
        {
            logger.Error(ex);
            error = ex.Message;
        }
        finally
        {
            Successed = string.IsNullOrEmpty(error);
        }

        // On failure the dialog is left open so the user can correct the input and retry.
        if (Successed)
        {
            Close();
            return;
        }
        MessageBox.Show(error, StringTable.Get(-922831301), MessageBoxButton.OK, MessageBoxImage.Hand);
    }

    private void Close()
    {
        IsOpen = false;
    }

    private void OnClose()
    {
        Close();
    }

    private void OnLogin()
    {
        Login();
    }

    private bool CanLogin()
    {
        return IsValidated;
    }
}
