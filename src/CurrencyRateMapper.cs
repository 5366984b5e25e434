/*
 * Turns SDK exchange-rate objects into the app's CurrencyExchangeRate by copying eight fields,
 * keeping the list order.
 */
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class CurrencyRateMapper
{
    internal static List<CurrencyExchangeRate> ConvertAll(List<SdkCurrencyExchangeRate> e)
    {
        var result = new List<CurrencyExchangeRate>();
        // A null input list gives an empty list. A null element becomes a null entry.
        if (e != null)
        {
            e.ForEach(s => { result.Add(Convert(s)); });
        }
        return result;
    }
    private static CurrencyExchangeRate Convert(SdkCurrencyExchangeRate e)
    {
        if (e == null) { return null; }

        return new CurrencyExchangeRate()
        {
            Uid = e.Uid,
            Id = e.Id,
            Enable = e.Enable,
            CreatedDate = e.CreatedDate,
            UpdatedDate = e.UpdatedDate,
            Code = e.Code,
            Name = e.Name,
            Rate = e.Rate
        };
    }

}
