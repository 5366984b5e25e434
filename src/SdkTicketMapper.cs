/*
 * Converts SaleTicket objects, with their items and payments, into SdkTicket, SdkTicketItem and
 * SdkTicketPayment objects. The ticket's IsRefund flag is read once and passed down to the item
 * and payment conversions, where it flips the sign of quantities and amounts so refunds arrive as
 * negative values. Referenced entities are reduced to their ids: a missing reference, or one whose
 * id is not above ID_NONE, is written as ID_NONE. Boolean flags become 1 or 0, and each list
 * conversion returns an empty list, never null, for null or empty input.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using App.Customers;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class SdkTicketMapper
{
    /// <summary>
    /// A null entry in the input list becomes a null element in the result, because ToSdkTicket
    /// returns null for it.
    /// </summary>
    public static List<SdkTicket> ToSdkTickets(List<SaleTicket> tickets)
    {
        List<SdkTicket> r = new List<SdkTicket>();
        if (tickets == null || tickets.Count <= 0)
        {
            return r;
        }
        foreach (SaleTicket ticket in tickets)
        {
            r.Add(ToSdkTicket(ticket));
        }
        return r;
    }

    public static SdkTicket ToSdkTicket(SaleTicket ticket)
    {
        if (ticket == null)
        {
            return null;
        }
        // The flag is read once so the ticket, its items and its payments all use the same sign.
        bool refund = ticket.IsRefund;
        // For refunds only TotalQuantity, TotalOriginalAmount, TotalAmount and TotalProfit are
        // negated; for example, a refund with TotalAmount 25.50 maps to -25.50. TotalDiscount and
        // the fee fields keep their sign. Every reference id follows the same rule: a null
        // reference, or one whose Id is at or below ID_NONE, maps to ID_NONE.
        SdkTicket r = new SdkTicket
        {
            Uid = ticket.Uid,
            Id = ticket.Id,
            Enable = ticket.Enable,
            CreatedDate = ticket.CreatedDate,
            UpdatedDate = ticket.UpdatedDate,
            Sn = ticket.Sn,
            Datetime = ticket.Datetime,
            TotalQuantity = refund ? -ticket.TotalQuantity : ticket.TotalQuantity,
            TotalOriginalAmount = refund ? -ticket.TotalOriginalAmount : ticket.TotalOriginalAmount,
            TotalAmount = refund ? -ticket.TotalAmount : ticket.TotalAmount,
            TotalProfit = refund ? -ticket.TotalProfit : ticket.TotalProfit,
            TotalDiscount = ticket.TotalDiscount,
            CashierId = (ticket.Cashier == null || ticket.Cashier.Id <= EntityBase.ID_NONE) ? EntityBase.ID_NONE : ticket.Cashier.Id,
            GuiderId = (ticket.Guider == null || ticket.Guider.Id <= EntityBase.ID_NONE) ? EntityBase.ID_NONE : ticket.Guider.Id,
            CustomerId = (ticket.Customer == null || ticket.Customer.Id <= EntityBase.ID_NONE) ? EntityBase.ID_NONE : ticket.Customer.Id,
            DeliveryId = ticket.DeliveryId,
            WebOrderNo = ticket.WebOrderNo,
            MarkNo = ticket.MarkNo,
            AlreadyCalculatePointToMoney = ticket.AlreadyCalculatePointToMoney,
            CustomerRewardPoint = ticket.CustomerRewardPoint,
            AppliedMoneyFromCustomerPoint = ticket.AppliedMoneyFromCustomerPoint,
            Tables = ticket.Tables,
            PeopleNum = ticket.PeopleNum,
            TaxFee = ticket.TaxFee,
            ServiceFee = ticket.ServiceFee,
            SpendOutStore = ticket.SpendOutStore,
            PromotionCouponId = ticket.PromotionCouponId,
            CouponCode = ticket.CouponCode,
            WholeSale = ticket.IsWholeSale ? 1 : 0,
            Refund = refund ? 1 : 0,
            Locked = ticket.IsLock ? 1 : 0,
            Remarks = ticket.Remarks,
            Reversed = ticket.IsReversed ? 1 : 0,
            ReverseTime = ticket.ReverseTime,
            ReverseRemark = ticket.ReverseRemark,
            ReverseCashierId = (ticket.ReverseCashier == null || ticket.ReverseCashier.Id <= EntityBase.ID_NONE) ? EntityBase.ID_NONE : ticket.ReverseCashier.Id
        };
        // The child lists are attached after the initializer; null item or payment collections
        // become empty lists.
        r.SdkTicketItems = ToSdkTicketItems(refund, ticket.TicketItems);
        r.SdkTicketPayments = ToSdkTicketPayments(refund, ticket.TicketPayments);
        return r;
    }

    public static List<SdkTicketItem> ToSdkTicketItems(bool refund, ObservableCollection<TicketItem> items)
    {
        List<SdkTicketItem> r = new List<SdkTicketItem>();
        if (items == null || items.Count <= 0)
        {
            return r;
        }
        foreach (TicketItem item in items)
        {
            r.Add(ToSdkTicketItem(refund, item));
        }
        return r;
    }

    private static SdkTicketItem ToSdkTicketItem(bool refund, TicketItem item)
    {
        if (item == null)
        {
            // A null item becomes a null element in the list returned by ToSdkTicketItems rather
            // than being skipped.
            return null;
        }
        // item.Product and item.Product.Category are used without checks, so both must be
        // non-null. For refunds, quantity, sub amounts and profit are negated, while Price and
        // Discount keep their sign.
        return new SdkTicketItem
        {
            Uid = item.Uid,
            Id = item.Id,
            Enable = item.Enable,
            CreatedDate = item.CreatedDate,
            UpdatedDate = item.UpdatedDate,
            TicketId = item.TicketId,
            ProductId = item.Product.Id,
            Barcode = item.Product.Barcode,
            Quantity = refund ? -item.Quantity : item.Quantity,
            Price = item.Price,
            SubOriginalAmount = refund ? -item.SubOriginalAmount : item.SubOriginalAmount,
            SubAmount = refund ? -item.SubAmount : item.SubAmount,
            Discount = item.Discount,
            SubProfit = refund ? -item.SubProfit : item.SubProfit,
            GuiderId = (item.Guider == null || item.Guider.Id <= EntityBase.ID_NONE) ? EntityBase.ID_NONE : item.Guider.Id,
            Remarks = item.Remarks,
            CategoryId = item.Product.Category.Id,
            CategoryName = item.Product.Category.Name,
            Name = item.Product.Name,
            Attribute1 = item.Product.Attribute1,
            Attribute2 = item.Product.Attribute2,
            Attribute3 = item.Product.Attribute3,
            Attribute4 = item.Product.Attribute4
        };
    }

    public static List<SdkTicketPayment> ToSdkTicketPayments(bool refund, ObservableCollection<TicketPayment> payments)
    {
        List<SdkTicketPayment> r = new List<SdkTicketPayment>();
        if (payments == null || payments.Count <= 0)
        {
            return r;
        }
        foreach (TicketPayment payment in payments)
        {
            r.Add(ToSdkTicketPayment(refund, payment));
        }
        return r;
    }

    public static SdkTicketPayment ToSdkTicketPayment(bool refund, TicketPayment payment)
    {
        if (payment == null)
        {
            return null;
        }
        // payment.PayMethod must be non-null. Only Amount is negated for refunds, so a refunded
        // payment of 10 is sent as -10.
        return new SdkTicketPayment
        {
            Uid = payment.Uid,
            Id = payment.Id,
            Enable = payment.Enable,
            CreatedDate = payment.CreatedDate,
            UpdatedDate = payment.UpdatedDate,
            TicketId = payment.TicketId,
            PayMethodCode = payment.PayMethod.Code,
            Amount = refund ? -payment.Amount : payment.Amount
        };
    }
}
