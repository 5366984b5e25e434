using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using App.Customers;
using GalaSoft.MvvmLight.Command;
using MahApps.Metro.Controls.Dialogs;

/// <summary>
/// 交班商品销售明细：当前收银员本班小票的商品行，按商品合计数量与金额
/// </summary>
internal sealed class ProductSaleViewModel : SettingsViewModelBase
{
    private TicketService ticketService;

    public ProductSaleViewModel(IDialogCoordinator e)
        : base(e)
    {
        ticketService = TicketService.Instance();
        CloseCommand = new RelayCommand(() => IsOpen = false);
        ProductSales = new ObservableCollection<TicketItem>(LoadProductSales());
    }

    public ObservableCollection<TicketItem> ProductSales { get; private set; }

    public RelayCommand CloseCommand { get; private set; }

    /// <summary>
    /// Takes the same tickets as the handover: the cashier's unlocked ones, reversed tickets left
    /// out, a refund ticket's lines subtracted.
    /// </summary>
    private List<TicketItem> LoadProductSales()
    {
        List<TicketItem> sales = new List<TicketItem>();
        foreach (SaleTicket ticket in ticketService.GetByTicketId(AppContext.Cashier.Id, false))
        {
            if (ticket.IsReversed)
            {
                continue;
            }
            decimal sign = ticket.IsRefund ? -1m : 1m;
            foreach (TicketItem item in ticketService.GetByUid(ticket.Uid).TicketItems)
            {
                TicketItem sale = sales.FirstOrDefault(x => x.Product.Id == item.Product.Id);
                if (sale == null)
                {
                    sale = new TicketItem { Product = item.Product };
                    sales.Add(sale);
                }
                sale.Quantity += sign * item.Quantity;
                sale.SubAmount += sign * item.SubAmount;
            }
        }
        return sales;
    }
}
