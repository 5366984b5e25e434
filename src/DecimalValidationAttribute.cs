/*
 * Checks that a bound value is present and parses as a decimal, storing a message from the string
 * table in ErrorMessage before each failure.
 */
using System.ComponentModel.DataAnnotations;

/// <summary>
/// 检测输入的数字是否合法
/// </summary>
internal sealed class DecimalValidationAttribute : ValidationAttribute
{
    #region Properties

    private decimal _Min;
    private decimal _Max;

    public decimal Minimum
    {
        get { return _Min; }
        set { _Min = value; }
    }

    public decimal Maximum
    {
        get { return _Max; }
        set { _Max = value; }
    }
    #endregion

    public override bool IsValid(object value)
    {
        if (value == null)
        {
            this.ErrorMessage = StringTable.Get(-923176538);
            return false;
        }

        decimal result;
        // The value goes through ToString and a current-culture parse: "12.5" passes, while "abc"
        // or an empty string fail here, not at the null check.
        if (!decimal.TryParse(value.ToString(), out result))
        {
            this.ErrorMessage = StringTable.Get(-923103192);
            return false;
        }

        return true;
    }
}
