using App.Customers;

/// <summary>
/// 汇率：币种代码、名称及对人民币的汇率
/// </summary>
internal sealed class CurrencyExchangeRate : EntityBase
{
    public const string TABLE_NAME = "t_currency_exchange_rates";
    public const string TABLE_FIELD_UID = "uid";
    public const string TABLE_FIELD_ID = "_id";
    public const string TABLE_FIELD_ENABLE = "enable";
    public const string TABLE_FIELD_CREATED_DATE = "createdDate";
    public const string TABLE_FIELD_Updated_Date = "updatedDate";
    public const string TABLE_FIELD_CODE = "code";
    public const string TABLE_FIELD_NAME = "name";
    public const string TABLE_FIELD_RATE = "rate";

    public string Code { get; set; }

    public string Name { get; set; }

    public decimal Rate { get; set; }
}
