/*
 * Dialog view model that shows a text passed in at construction. Its close command closes the
 * dialog by setting the inherited IsOpen flag to false.
 */
using GalaSoft.MvvmLight.Command;
using MahApps.Metro.Controls.Dialogs;

sealed class MessageDialogViewModel : SettingsViewModelBase
{
     
    private string pContent = string.Empty;
     
    public MessageDialogViewModel(IDialogCoordinator dialogCoordinator, string pretTemplateContent)
        : base(dialogCoordinator)
    {
        this.Content = pretTemplateContent;

        CloseCommand = new RelayCommand(OnCloseCommand, false);
    }
     
    public string Content
    {
        get { return this.pContent; }
        set
        {
            // Change notification fires only when the text really changes, so assigning the same
            // string again raises nothing.
            if (this.pContent != value)
            {
                this.pContent = value;
                base.RaisePropertyChanged(() => this.Content);
            }
        }
    }
     
    public RelayCommand CloseCommand
    {
        get;
        private set;
    }
     
    private void CloseDialog()
    {
        this.IsOpen = false;
    }
     
    private void OnCloseCommand()
    {
        CloseDialog();
    }
}
