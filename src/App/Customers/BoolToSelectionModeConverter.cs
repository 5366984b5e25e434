/*
 * WPF value converter from a bool to a ListBox-style SelectionMode: true gives Multiple and false
 * gives Single. Converting back gives true only for Multiple.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace App.Customers
{
	[ValueConversion(typeof(Boolean), typeof(SelectionMode))]
	internal sealed class BoolToSelectionModeConverter : IValueConverter
	{
		// Methods
		public BoolToSelectionModeConverter()
		{
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The unboxing cast throws if the bound value is null or is not a bool.
			return ((bool)value  ?  SelectionMode.Multiple:SelectionMode.Single);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ((SelectionMode)value) == SelectionMode.Multiple;
		}
	}
}
