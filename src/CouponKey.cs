/// <summary>
/// Compares two keys by template id, prefix and suffix, treating a null TemplateId as 0, so a null
/// id and an id of 0 count as the same.
/// </summary>
sealed class CouponKey
{
    public long? TemplateId;
    public string Prefix = string.Empty, Suffix = string.Empty;
    public bool IsSameAs(CouponKey other)
    {
        long otherId = other.TemplateId == null ? 0 : other.TemplateId.Value;
        if ((TemplateId == null ? 0 : TemplateId.Value) == otherId && Suffix == other.Suffix && Prefix == other.Prefix)
            return true;
        else
            return false;
    }
}
