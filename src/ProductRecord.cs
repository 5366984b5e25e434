using System.Data.SQLite;

/// <summary>
/// Local row for one cash-back rule. The numeric fields are nullable, but the repository parses
/// every column on read, so a stored NULL fails the read.
/// </summary>
public class ProductRecord
{

    /// <summary>
    /// uud36支持
    /// </summary>
    public string Uid { get; set; }

    /// <summary>
    ///主键
    /// </summary>
    public long? Id { get; set; }
    /// <summary>
    ///是否生效 0 不生效1生效
    /// </summary>
    public int? Enable { get; set; }
    /// <summary>
    ///创建时间
    /// </summary>
    public string CreatedDate { get; set; }
    /// <summary>
    ///更新时间
    /// </summary>
    public string UpdatedDate { get; set; }
    /// <summary>
    ///促销规则ID
    /// </summary>
    public long? PromotionRuleId { get; set; }
    /// <summary>
    ///选品规则ID
    /// </summary>
    public long? PromotionProductSelectionRuleId { get; set; }
    /// <summary>
    ///95满足金额
    /// </summary>
    public decimal? RequireAmount { get; set; }
    /// <summary>
    ///95返现金额
    /// </summary>
    public decimal? BackAmount { get; set; }
}
