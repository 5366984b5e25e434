/*
 * Copies sales data between the cart model, the ticket model and the hang order model that holds a
 * parked cart. ToTicket maps a cart and each of its lines field by field. ToHangOrder keeps only
 * the product, quantity, original price, guider and remarks of each line and recomputes the totals
 * from them. ToCart reverses that: lines come back at their original price with discounts reset,
 * totals are summed again, and a customer with a real Id is reloaded through CustomerClient.
 * Parking and restoring a cart therefore loses its line discounts and adjusted prices.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using App.Customers;

internal sealed class
ModelMapper

{
  internal static
  SaleTicket ToTicket(Cart c)

  {
    if (c == null)
    {
      return null;
    }

    // A null AppliedMoneyFromCustomerPoint becomes 0 on the ticket; the other fields here are
    // copied as they stand.
    SaleTicket t = new SaleTicket

       { Uid                               = c.Uid
       , Id                                = c.Id
       , SaleMode                          = c.SaleMode
       , Sn                                = c.Sn
       , Datetime                          = c.Datetime
       , TotalQuantity                     = c.TotalQuantity
       , TotalOriginalAmount               = c.TotalOriginalAmount
       , TotalAmount                       = c.TotalAmount
       , TotalProfit                       = c.TotalProfit
       , TotalDiscount                     = c.TotalDiscount
       , WholeDiscount                     = c.WholeDiscount
       , Rounding                          = c.Rounding
       , TakeMoney                         = c.TakeMoney
       , ChangeMoney                       = c.ChangeMoney
       , Cashier                           = c.Cashier
       , Guider                            = c.Guider
       , Customer                          = c.Customer
       , CustomerBalance                   = c.CustomerBalance
       , CustomerPoint                     = c.CustomerPoint
       , IsReversed                        = c.IsReversed
       , ReverseTime                       = c.ReverseTime
       , ReverseRemark                     = c.ReverseRemark
       , ReverseCashier                    = c.ReverseCashier
       , DeliveryId                        = c.DeliveryId
       , WebOrderNo                        = c.WebOrderNo
       , MarkNo                            = c.MarkNo
       , AlreadyCalculatePointToMoney      = c.AlreadyCalculatePointToMoney
       , AppliedMoneyFromCustomerPoint     = c.AppliedMoneyFromCustomerPoint ?? 0m
       , CustomerRewardPoint               = c.CustomerRewardPoint
       };

    t.Tables                  = c.Tables;
    t.PeopleNum               = c.PeopleNum;
    t.TaxFee                  = c.TaxFee;
    t.ServiceFee              = c.ServiceFee;
    t.SpendOutStore           = c.SpendOutStore;
    t.IsWholeSale             = c.IsWholeSale;
    t.IsRefund                = c.IsRefund;
    t.PromotionCouponId       = c.PromotionCouponId;
    t.CouponCode              = c.CouponCode;
    t.Coupon                  = c.Coupon;
    // Lines are copied into a new ObservableCollection, so adding or removing ticket lines leaves
    // the cart's own collection as it was.
    t.TicketItems             = new ObservableCollection<TicketItem>(ToTicketItems(c.CartItems.ToList()));

    return t;
  }

  private static
  List<TicketItem> ToTicketItems(List<CartLineViewModel> cs)
  {
    List<TicketItem>

    ts = new List<TicketItem>();

    // A null line list gives an empty list; a null line inside it becomes a null entry, since
    // ToTicketItem returns null for it.
    if (cs != null)
    {
      cs.ForEach(c => ts.Add(ToTicketItem(c)));
    }

    return ts;
  }

  private static
  TicketItem ToTicketItem(CartLineViewModel c)

  {
    if (c == null)
    {
      return null;
    }

    TicketItem t = new TicketItem();

    t.Uid                     = c.Uid;
    t.Id                      = c.Id;
    t.TicketUid               = c.CartUid;
    t.TicketId                = c.CartId;
    t.Product                 = c.Product;
    t.OriginalPrice           = c.OriginalPrice;
    t.Price                   = c.Price;
    t.OldQuantity             = c.OldQuantity;
    t.Quantity                = c.Quantity;
    t.Discount                = c.Discount;
    t.IsManualDiscount        = c.IsManualDiscount;
    t.ManualDiscount          = c.ManualDiscount;
    t.ManualDiscountAmount    = c.ManualDiscountAmount;
    t.IsCustomerDiscount      = c.IsCustomerDiscount;
    t.CustomerDiscount        = c.CustomerDiscount;
    t.Guider                  = c.Guider;
    t.PromotionRule           = c.PromotionRule;
    t.Remarks                 = c.Remarks;
    t.SubOriginalAmount       = c.SubOriginalAmount;
    t.SubAmount               = c.SubAmount;
    t.SubProfit               = c.SubProfit;
    t.IsRefund                = c.IsRefund;

    return t;
  }

  public static
  HangOrder ToHangOrder(Cart c)

  {
    // The timestamp is taken once and used for the order and for every item, so all of them carry
    // the same Datetime.
    string dateTime = DateHelper.FormatToday();

    // Tables and the head count are not taken from the cart: TableIds starts empty, PeopleNum is 0
    // and Named is an empty string.
    HangOrder s = new HangOrder
    { Uid                               = c.Uid
    , Datetime                          = dateTime
    , Guider                            = c.Guider
    , Customer                          = c.Customer
    , CustomerBalance                   = c.CustomerBalance
    , CustomerPoint                     = c.CustomerPoint
    , MarkNo                            = c.MarkNo
    , TableIds                          = new List<long>()
    , TaxFee                            = c.TaxFee
    , ServiceFee                        = c.ServiceFee
    , PeopleNum                         = 0
    , Named                             = ""
    , Remarks                           = c.Remarks
    };

    decimal totalQuantiy = 0;
    decimal totalOriginalAmount = 0;

    foreach(CartLineViewModel ci in c.CartItems)
    {
      var i = ToHangOrderItem(dateTime, ci);
      s.HangOrderItems.Add(i);

      // Totals come from original prices, not discounted ones: lines of 2 at 5.00 and 1 at 3.00
      // give TotalQuantity 3 and TotalOriginalAmount 13.00.
      totalQuantiy += i.Quantity;
      totalOriginalAmount += i.OriginalPrice * i.Quantity;
    }
     
    
    s.TotalQuantity = totalQuantiy;
    s.TotalOriginalAmount = totalOriginalAmount;

    return s;
  }
  
  public static
  Cart ToCart(HangOrder s)

  {
    Cart c = new Cart
       { Uid                      = s.Uid
       , Datetime                 = s.Datetime
       , Guider                   = s.Guider
       , Customer                 = s.Customer
       // 获取会员信息
       , CustomerBalance          = s.CustomerBalance
       , CustomerPoint            = s.CustomerPoint
       , MarkNo                   = s.MarkNo
       , Tables                   = s.Tables
       , TaxFee                   = s.TaxFee
       , ServiceFee               = s.ServiceFee
       , PeopleNum                = s.PeopleNum
       , Remarks                  = s.Remarks
       };

    // The local collection holds the same line objects as c.CartItems and is used only to sum them
    // below.
    var cartItems = new ObservableCollection<CartLineViewModel>();
    foreach(HangOrderItem oi in s.HangOrderItems)
    {
      CartLineViewModel i = ToCartItem(oi);
      c.CartItems.Add(i);

      cartItems.Add(i);
    }


    decimal totalQuantity = cartItems.Sum(p => p.Quantity);
    decimal totalOriginalAmount = cartItems.Sum(p => p.OriginalPrice * p.Quantity);


    // 计算覆盖
    c.TotalQuantity = totalQuantity;
    c.TotalOriginalAmount = totalOriginalAmount;
    
    // Only a customer whose Id is above ID_NONE is reloaded, looked up by Number; the balance and
    // points set above still come from the hang order.
    if(c.Customer != null && c.Customer.Id > EntityBase.ID_NONE)
    {
      bool success =false;

      // 查询指定的会员信息
      try
      {
        var res = CustomerClient.GetInstance().GetCustomer(c.Customer.Number);
        if(res != null && res.Successed)
        {
          c.Customer = CustomerMapper.ToCustomer(res.SdkCustomer);
          success = true;
        }

      }catch(Exception) {}

      // Any exception or unsuccessful reply replaces the customer with the default one instead of
      // keeping the stored copy.
      if (!success)
      {
        c.Customer = Customer2.CreateDefault();
      }
    }

    return c;
  }


  public static
  HangOrderItem ToHangOrderItem(string dateTime, CartLineViewModel ci)

  {
    // Flag always starts false; Id, Price and the discount fields are not carried over, and the
    // line's CartUid becomes HangOrderUid.
    return new HangOrderItem

    { Uid                          = ci.Uid
    , HangOrderUid                 = ci.CartUid
    , Datetime                     = dateTime
    , Product                      = ci.Product
    , OriginalPrice                = ci.OriginalPrice
    , Quantity                     = ci.Quantity
    , Guider                       = ci.Guider
    , Flag                         = false
    , Remarks                      = ci.Remarks
    };
  }

  public static
  CartLineViewModel ToCartItem(HangOrderItem hOI)

  {
    // Price is set to OriginalPrice, Discount, ManualDiscount and CustomerDiscount are set to 100,
    // and ManualDiscountAmount is set to 0, so a restored line carries no discount from before it
    // was parked. IsCustomerDiscount is read from the product, which therefore must not be null.
    return new CartLineViewModel

      { Uid                        = hOI.Uid
      , CartUid                    = hOI.HangOrderUid

      , Product                    = hOI.Product
      , OriginalPrice              = hOI.OriginalPrice
      , Price                      = hOI.OriginalPrice
      , Quantity                   = hOI.Quantity

      // 折扣信息
      , Discount                   = 100m
      , ManualDiscount             = 100m
      , ManualDiscountAmount       = 0m

      // 会员折扣信息
      , IsCustomerDiscount         = hOI.Product.IsCustomerDiscount
      , CustomerDiscount           = 100m

      , Guider                     = hOI.Guider
      , Remarks                    = hOI.Remarks
      , UpdateByLib                = false
      };
  }
} //End of ModelMapper
