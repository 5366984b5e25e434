/*
 * Holds one priced line item in public fields and derives prices from BasePrice and TaxRate:
 * GetNetPrice strips tax out when IsTaxIncluded is set, GetTaxAmount applies the rate to that net
 * price, and GetTotalPrice adds the two.
 */
using System;
using System.Collections.Generic;

class PricedItem
{
    public PricedItem()
    {

    }
    /// <summary>
    /// Sets only these five fields; the rest keep their defaults.
    /// </summary>
    public PricedItem(long Id,decimal weight,decimal basePrice,decimal discountRate,decimal maxPrice)
    {

        this.Id = Id;
        this.Weight = weight;
        this.BasePrice = basePrice;
        this.DiscountRate = discountRate;
        this.MaxPrice = maxPrice;
    }

    public string Name;
    public string Unit;
    public long Code;
    public System.Nullable<decimal> DiscountRate;
    public bool IsDiscountable;
    public int Quantity;
    public bool IsPrintable;
    public System.Nullable<decimal> MaxPrice;
    public string Category;
    public long Id;
    public decimal Weight;
    public System.Nullable<decimal> Cost;
    public System.Nullable<decimal> Surcharge;
    public System.Nullable<decimal> Deposit;
    public decimal BasePrice;
    public bool IsTaxIncluded;
    public System.Nullable<decimal> TaxRate;
    public List<PriceRule> Charges=new List<PriceRule>();
    public bool? IsSelected = false;
    public List<long> ProductIds = new List<long>();
    public KeyValueStore Options = new KeyValueStore();

    /// <summary>
    /// 可与本明细匹配的商品id
    /// </summary>
    public List<long> MatchedProductIds = new List<long>();

    public PricedItem AddCharge(string label, decimal amount, bool enabled)
    {
        PriceRule item = new PriceRule();
        item.Label = label;
        item.Amount = amount;
        item.IsEnabled = enabled;
        Charges.Add(item);
        return this;
    }
    /// <summary>
    /// With a TaxRate and IsTaxIncluded set, tax is divided out and rounded to 10 places with
    /// banker's rounding: 113 at 13 gives 113 / 1.13 = 100.
    /// </summary>
    public decimal GetNetPrice()
    {
        if (!this.TaxRate.HasValue || !IsTaxIncluded)
        {
            return this.BasePrice;
        }
        return Decimal.Round((this.BasePrice / (1 + (this.TaxRate.Value) / 100)), 10,MidpointRounding.ToEven);
    }
    public decimal GetTotalPrice()
    {
        return GetNetPrice() + GetTaxAmount();
    }
    /// <summary>
    /// 税额
    /// </summary>
    /// <returns></returns>
    public decimal GetTaxAmount()
    {
        if (!this.TaxRate.HasValue)
        {
            return Decimal.Zero;
        }
        // Tax is taken on the net price, so 113 at 13 gives 13, unrounded; without IsTaxIncluded,
        // 100 at 13 also gives 13.
        decimal temp = this.BasePrice;
        if (IsTaxIncluded)
        {
            temp = GetNetPrice();
        }
        
        return temp * TaxRate.Value / 100;
    }
    
    
    public void SetDiscountFromAmount(decimal? str)
    {
        if (str.HasValue)
        {
            decimal temp = 0.0M;
            // Acts only when the amount is above zero and BasePrice is non-zero; otherwise
            // DiscountRate is kept. Amount 20 on BasePrice 80 gives 25.
            if (temp.CompareTo(str) < 0)
            {
                temp = Decimal.Zero;
                if (temp.CompareTo(this.BasePrice) != 0)
                {
                    this.DiscountRate = Decimal.Round((str.Value * 100 / this.BasePrice), 9, MidpointRounding.AwayFromZero);
                }
            }
        }
    }

    /// <summary>
    /// Attaches a product that this item may be matched with; only its id is kept, the product's
    /// other details are the caller's.
    /// </summary>
    public void AddMatchedProduct(long productId, params object[] details)
    {
        // No duplicate check; the same id added twice appears twice.
        MatchedProductIds.Add(productId);
    }
}
