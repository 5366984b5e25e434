using System;

internal static class DecimalExtensions
{
	public static decimal Normalize(this decimal value)
	{
		return decimal.Parse(value.ToString(StringTable.edr(-922839856)));
	}

	/// <summary>
	/// Units 3 and 4 truncate to 1 and 2 places, units 1 and 2 round to 0 and 1 places, and any
	/// other unit rounds to 2 places, e.g. 1.235 gives 1.24 under the banker's rounding of
	/// decimal.Round.
	/// </summary>
	public static decimal AdjustPrecision(this decimal value, int decimalUnitInt)
	{
		if (decimalUnitInt == 3)
		{
			return Truncate(value, 1);
		}
		if (decimalUnitInt == 4)
		{
			return Truncate(value, 2);
		}
		if (decimalUnitInt == 1)
		{
			return RoundDecimal(value, 0);
		}
		if (decimalUnitInt == 2)
		{
			return RoundDecimal(value, 1);
		}
		return RoundDecimal(value, 2);
	}

	/// <summary>
	/// Cuts the text form of the value after decimalPoint digits with no rounding. When no
	/// separator is found or there are too few digits, the value is formatted instead.
	/// </summary>
	private static decimal Truncate(decimal value, int decimalPoint)
	{
		string text = value.ToString();
		int num = text.IndexOf(StringTable.edr(-922839841));
		if (num == -1 || text.Length < num + decimalPoint + 1)
		{
			text = string.Format(StringTable.edr(-922839865) + decimalPoint + StringTable.edr(-923105377), value);
		}
		else
		{
			int length = num;
			if (decimalPoint != 0)
			{
				length = num + decimalPoint + 1;
			}
			text = text.Substring(0, length);
		}
		return decimal.Parse(text);
	}

	public static decimal RoundDecimal(decimal value, int decimalPoint)
	{
		// decimal.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
		return decimal.Round(value, decimalPoint);
	}
}
