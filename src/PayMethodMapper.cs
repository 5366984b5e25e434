using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Vo;

/// <summary>
/// The store sync's pay methods as the checkout's payment types.
/// </summary>
internal sealed class PayMethodMapper
{
    /// <summary>
    /// Null input gives an empty list; a null item becomes a null entry.
    /// </summary>
    public static List<PaymentType> ToPaymentTypes(List<SdkPayMethod> source)
    {
        return source == null ? new List<PaymentType>() : source.ConvertAll(ToPaymentType);
    }

    private static PaymentType ToPaymentType(SdkPayMethod source)
    {
        if (source == null)
        {
            return null;
        }
        return new PaymentType
        {
            Uid = source.Uid,
            Id = source.Id,
            Enable = source.Enable,
            CreatedDate = source.CreatedDate,
            UpdatedDate = source.UpdatedDate,
            Code = source.Code,
            Name = source.Name,
            ShowInClient = source.ShowInClient == 1,
            UseForRecharge = source.UseForRecharge == 1,
            Surcharge = source.Surcharge,
            Reorder = source.Reorder,
            IsSystem = source.IsSystem == 1,
        };
    }
}
