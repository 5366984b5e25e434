/*
 * Maps SDK income and expense types and cashier payment objects to the app's ContentEntity and
 * CashRecord models, and maps cashier payments back. Each mapping copies the common Uid, Id,
 * Enable and date fields one for one. Related objects cross over by Id alone: the cashier as
 * Operator and the type as ContentEntity.
 */
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class IncomeExpensesMapper
{
    /// <summary>
    /// A null input list gives an empty list. Null elements map to null entries, so the result
    /// always has as many elements as the input.
    /// </summary>
    internal static List<ContentEntity> MapIncomeExpenseList(List<SdkIncomeExpensesType> types)
    {
        List<ContentEntity> results = new List<ContentEntity>();
        if (types != null)
        {
            types.ForEach(type => results.Add(ToContentEntity(type)));
        }
        return results;
    }

    private static ContentEntity ToContentEntity(SdkIncomeExpensesType type)
    {
        if (type == null)
        {
            return null;
        }
        return new ContentEntity
        {
            Uid = type.Uid,
            Id = type.Id,
            Enable = type.Enable,
            CreatedDate = type.CreatedDate,
            UpdatedDate = type.UpdatedDate,
            Content = type.Content
        };
    }

    /// <summary>
    /// The cashier and the type come back as new objects holding only their Id. None of their other
    /// fields are filled in here.
    /// </summary>
    internal static CashRecord ToIncomeExpenseRecord(CashierPaymentVo vo)
    {
        if (vo == null)
        {
            return null;
        }
        return new CashRecord
        {
            Uid = vo.Uid,
            Id = vo.Id,
            Enable = vo.Enable,
            CreatedDate = vo.CreatedDate,
            UpdatedDate = vo.UpdatedDate,
            Cashier = new Operator(vo.CashierId),
            Amount = vo.Amount,
            Datetime = vo.Datetime,
            Remark = vo.Remark,
            PayMethodCode = vo.PayMethodCode,
            IncomeExpensesType = new ContentEntity { Id = vo.TypeId }
        };
    }

    /// <summary>
    /// Reads record.Cashier.Id, record.Amount.Value and record.IncomeExpensesType.Id directly. Only
    /// the record itself is checked for null, so those members must be set before calling.
    /// </summary>
    internal static CashierPaymentVo ToIncomeExpenseEntity(CashRecord record)
    {
        if (ReferenceEquals(record, null))
        {
            return null;
        }
        return new CashierPaymentVo
        {
            Uid = record.Uid,
            Id = record.Id,
            Enable = record.Enable,
            CreatedDate = record.CreatedDate,
            UpdatedDate = record.UpdatedDate,
            CashierId = record.Cashier.Id,
            Amount = record.Amount.Value,
            Datetime = record.Datetime,
            Remark = record.Remark,
            PayMethodCode = record.PayMethodCode,
            TypeId = record.IncomeExpensesType.Id
        };
    }
}
