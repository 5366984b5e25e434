internal sealed class AmountCriteria{public decimal? Amount;public long Sequence;public AmountCriteria() {}}
