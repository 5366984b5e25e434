using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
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

    /// <summary>
    /// The member button and Enter in the customer box pass SelectCustomerCommand the
    /// CommandParameter their XAML writes: an attribute reaches the command as its text (the
    /// property's type is object), an element inside &lt;X.CommandParameter&gt; as that type's value.
    /// </summary>
    [Theory]
    [InlineData("FrontendView.xaml")]
    [InlineData("FrontendTableView.xaml")]
    [InlineData("FrontendReturnView.xaml")]
    public void TheCustomerCommandAcceptsTheParametersOfTheSalesScreens(string view)
    {
        SalesViewModel sales = Sales();
        XDocument xaml = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Frontends", view));
        XElement[] senders = xaml.Descendants().Where(o => (string)o.Attribute("Command") == "{Binding SelectCustomerCommand}").ToArray();
        Assert.Equal(2, senders.Length);
        foreach (XElement sender in senders)
        {
            object parameter = sender.Attribute("CommandParameter")?.Value;
            XElement value = sender.Element(sender.Name + ".CommandParameter")?.Elements().Single();
            if (value != null)
            {
                string clrNamespace = value.Name.NamespaceName.Split(';')[0].Substring("clr-namespace:".Length);
                parameter = TypeDescriptor.GetConverter(Type.GetType(clrNamespace + "." + value.Name.LocalName)).ConvertFromInvariantString(value.Value);
            }
            Assert.True(sales.SelectCustomerCommand.CanExecute(parameter));
        }
    }
}
