using System.IO;
using System.Runtime.CompilerServices;
using App.Customers;
using Xunit;

/// <summary>
/// The sales screen's buttons. SalesViewModel's base builds WPF services (toasts), which the test
/// host cannot load, so its commands are built on an instance made without constructors.
/// </summary>
public class SalesCommandTests
{
    private static SalesViewModel Sales()
    {
        SalesViewModel sales = (SalesViewModel)RuntimeHelpers.GetUninitializedObject(typeof(SalesViewModel));
        sales.InitializeCommands();
        return sales;
    }

    /// <summary>
    /// A button re-reads CanExecute only when CanExecuteChanged reaches it. The sales screen's
    /// commands pass the button's handler to WPF's CommandManager.RequerySuggested, which WPF
    /// raises as the cashier works; the test host has no WPF, so that shows as PresentationCore
    /// failing to load. (GalaSoft.MvvmLight.Command kept it, raised only by RaiseCanExecuteChanged,
    /// which the sales screen never calls.)
    /// </summary>
    [Fact]
    public void TheEditButtonHearsWhenASelectedLineEnablesIt()
    {
        SalesViewModel sales = Sales();
        Assert.False(sales.EditItemCommand.CanExecute(null));
        sales.SelectedItem = new CartLineViewModel();
        Assert.True(sales.EditItemCommand.CanExecute(null));

        FileNotFoundException wpf = Assert.Throws<FileNotFoundException>(() => sales.EditItemCommand.CanExecuteChanged += (s, e) => { });
        Assert.StartsWith("PresentationCore,", wpf.FileName);
    }
}
