/*
 * Formats one cash income or expense record as plain receipt text: a dashed rule, the operator's
 * name and job number, the record type, the amount labelled by direction, another rule, and then
 * the remark.
 */
using System.Text;

///  <summary>
///  打印收入支出单管理
///  </summary>
internal sealed class CashFlowReceiptText : LocalizedTextBase
{

    CashRecord IncomeExpenses;
    public CashFlowReceiptText(CashRecord entity)
    {
        this.IncomeExpenses = entity;
    }

    public override string GetDisplayName()
    {
        // Gives no display name, so only GetDescription produces printable content.
        return string.Empty;
    }

    public override string GetDescription()
    {
        // With no record there is nothing to print, so the result is an empty string.
        if (this.IncomeExpenses == null)
        {
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder("--------------------------------");
        builder.AppendLine();
        builder.AppendLine("操作人:" + this.IncomeExpenses.Cashier.Name + "[" + this.IncomeExpenses.Cashier.JobNumber + "]");
        builder.AppendLine("收支类型:" + this.IncomeExpenses.IncomeExpensesType.Content);
        // True selects the income label and false the expense label; Amount is written in its
        // default string form.
        if (this.IncomeExpenses.IsInComeOrExpenses)
        {
            builder.AppendLine(string.Format("收入吗：{0}", this.IncomeExpenses.Amount));
        }
        else
        {
            builder.AppendLine(string.Format("支出码：{0}", this.IncomeExpenses.Amount));
        }
        builder.AppendLine("--------------------------------");
        builder.AppendLine(this.IncomeExpenses.Remark);
        return builder.ToString();
    }

}
