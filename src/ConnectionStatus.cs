/*
 * Holds the connection state shown to the user: a connectivity flag plus the Description, Icon and
 * Color strings that describe it. Each setter stores the value and raises a change notification
 * only when the value differs. The four properties are independent, so setting IsInternetConnect
 * does not update the others.
 */
using System.ComponentModel;


internal sealed class ConnectionStatus : global::App.Customers.ValidatableViewModel
{
    private bool isInternetConnect;
    private string description;
    private string icon;
    private string color;
    
    public bool IsInternetConnect
    {
        get
        {
            return this.isInternetConnect;
        }
        set
        {
            // Comparing first keeps a repeated assignment of the same value from firing a
            // notification.
            if ((this.isInternetConnect != value))
            {
                this.isInternetConnect = value;
                this.RaisePropertyChanged(() => IsInternetConnect);
            }
        }
    }

    public string Description
    {
        get
        {
            return this.description;
        }
        set
        {
            if (this.description != value)
            {
                this.description = value;
                this.RaisePropertyChanged(() => Description);
            }
        }
    }

    public string Icon
    {
        get
        {
            return this.icon;
        }
        set
        {
            if (this.icon != value)
            {
                this.icon = value;
                this.RaisePropertyChanged(() => Icon);
            }
        }
    }

    public string Color
    {
        get
        {
            return this.color;
        }
        set
        {
            if (this.color != value)
            {
                this.color = value;
                this.RaisePropertyChanged(() => Color);
            }
        }
    }
}
