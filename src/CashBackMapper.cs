/*
 * Converts SDK cash-back items into ProductRecord rows, and rows into the TicketSummary objects
 * the cash-back calculator reads, copying fields one to one.
 */
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class CashBackMapper
{
    public CashBackMapper()
    {
    }

    /// <summary>
    /// A null source yields an empty list; null items become null entries rather than being
    /// skipped.
    /// </summary>
    public static List<ProductRecord> ToEntities(List<SdkPromotionCashBack> source)
    {

        List<ProductRecord> results = new List<ProductRecord>();

        if (source != null)
        {
            source.ForEach(item => results.Add(ToEntity(item)));
        }
        return results;
    }

    /// <summary>
    /// The rules as the cash-back step reads them: spending RequireAmount on the products of the
    /// selection rule gives BackAmount back, under the rule's promotion.
    /// </summary>
    public static List<TicketSummary> ToTickets(List<ProductRecord> records)
    {
        // orderId and storeId both take PromotionRuleId; reading .Value throws
        // InvalidOperationException if any of the four nullable fields used is null.
        return records.ConvertAll(record => new TicketSummary
        {
            orderId = record.PromotionRuleId.Value,
            storeId = record.PromotionRuleId.Value,
            ticketId = record.PromotionProductSelectionRuleId.Value,
            amount = record.RequireAmount.Value,
            discount = record.BackAmount.Value,
        });
    }

    private static ProductRecord ToEntity(SdkPromotionCashBack source)
    {
        if (source == null)
        {
            return null;
        }
        return new ProductRecord
        {
            Uid = source.Uid,
            Id = source.Id,
            Enable = source.Enable,
            CreatedDate = source.CreatedDate,
            UpdatedDate = source.UpdatedDate,
            PromotionRuleId = source.PromotionRuleId,
            PromotionProductSelectionRuleId = source.ProductSelectionRuleId,
            RequireAmount = source.RequireAmount,
            BackAmount = source.BackAmount,
        };
    }
}
