/*
 * Implements ICommand with delegates that can be set or replaced at any time after construction.
 * CanExecute returns true when no predicate is set, and Execute does nothing when no action is
 * set. CanExecuteChanged forwards handlers to WPF's CommandManager.RequerySuggested, so
 * availability is re-queried on that global event; this class never raises it itself.
 */
using System;
using System.Windows;
using System.Windows.Input;
using log4net;
using Newtonsoft.Json;

///<summary>
///RelayCommand2
///</summary>
internal sealed class RelayCommand2 : ICommand
{
    private Predicate<object> canExecute = null;
    private Action<object> executeAction = null;

    public RelayCommand2()
    {

    }

    public Predicate<object> GetCanExecute()
    {
        return this.canExecute;
    }

    public void SetCanExecute(Predicate<object> value)
    {
        this.canExecute = value;
    }

    public Action<object> GetExecuteAction()
    {
        return this.executeAction;
    }

    public void SetExecuteAction(Action<object> value)
    {
        this.executeAction = value;
    }

    public bool CanExecute(object parameter)
    {
        // Reads the predicate on every call, so a later SetCanExecute takes effect at the next
        // requery.
        return this.GetCanExecute() == null || this.GetCanExecute()(parameter);
    }

    public event EventHandler CanExecuteChanged
    {
        add
        {
            CommandManager.RequerySuggested += value;
        }

        remove
        {
            CommandManager.RequerySuggested -= value;
        }
    }

    public void Execute(object parameter)
    {
        if (this.GetExecuteAction() != null)
        {
            this.GetExecuteAction()(parameter);
        }
    }
}
