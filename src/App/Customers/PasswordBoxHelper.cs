/*
 * Lets a PasswordBox's Password take part in data binding through an attached Password property.
 * Setting Attach to true subscribes to PasswordChanged, so typing copies the box's text into the
 * attached property. A change of the attached property from a binding writes into the box. The
 * private IsUpdating flag marks the copy-out so that it is not written back into the box.
 */
using Localizer = StringTable;
using System.Windows;
using System.Windows.Controls;

namespace App.Customers
{
	internal sealed class PasswordBoxHelper
	{
		// Fields
		public static readonly DependencyProperty PasswordProperty;
		public static readonly DependencyProperty AttachProperty;
		private static readonly DependencyProperty IsUpdatingProperty;

		// Methods
		static PasswordBoxHelper()
		{
			// The attached property names come from Localizer.edr. Password defaults to an empty
			// string and Attach defaults to false.
			PasswordBoxHelper.PasswordProperty = DependencyProperty.RegisterAttached(Localizer.edr(-923102630), typeof(string), typeof(PasswordBoxHelper), new FrameworkPropertyMetadata(string.Empty, new PropertyChangedCallback(OnPasswordPropertyChanged)));
			PasswordBoxHelper.AttachProperty = DependencyProperty.RegisterAttached(Localizer.edr(-923102651), typeof(bool), typeof(PasswordBoxHelper), new PropertyMetadata(false, new PropertyChangedCallback(OnAttachChanged)));
			PasswordBoxHelper.IsUpdatingProperty = DependencyProperty.RegisterAttached(Localizer.edr(-923102602), typeof(bool), typeof(PasswordBoxHelper));
		}

		public static void SetAttach(DependencyObject element, bool value)
		{
			element.SetValue(PasswordBoxHelper.AttachProperty, value);
		}

		public static bool GetAttach(DependencyObject element)
		{
			return (bool)element.GetValue(PasswordBoxHelper.AttachProperty);
		}

		public static string GetPassword(DependencyObject element)
		{
			return (string)element.GetValue(PasswordBoxHelper.PasswordProperty);
		}

		public static void SetPassword(DependencyObject element, string value)
		{
			element.SetValue(PasswordBoxHelper.PasswordProperty, value);
		}

		private static bool GetIsUpdating(DependencyObject element)
		{
			return (bool)element.GetValue(PasswordBoxHelper.IsUpdatingProperty);
		}

		private static void SetIsUpdating(DependencyObject element, bool value)
		{
			element.SetValue(PasswordBoxHelper.IsUpdatingProperty, value);
		}

		private static void OnPasswordPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			PasswordBox passwordBox = sender as PasswordBox;
			// The handler is removed before the write so that setting Password cannot re-enter
			// OnPasswordChanged, then added back. Removing before adding leaves exactly one
			// subscription, even if Attach had already added one. The cast assumes sender is a
			// PasswordBox.
			passwordBox.PasswordChanged -= new RoutedEventHandler(OnPasswordChanged);
			// This is skipped while IsUpdating is set, which means the change came from
			// OnPasswordChanged and the box already holds this text.
			if (!GetIsUpdating(passwordBox))
			{
				passwordBox.Password = (string)args.NewValue;
			}
			passwordBox.PasswordChanged += new RoutedEventHandler(OnPasswordChanged);
		}

		private static void OnAttachChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			PasswordBox passwordBox = sender as PasswordBox;
			if (passwordBox == null)
			{
				return;
			}
			if ((bool)args.OldValue)
			{
				passwordBox.PasswordChanged -= new RoutedEventHandler(OnPasswordChanged);
			}
			if ((bool)args.NewValue)
			{
				passwordBox.PasswordChanged += new RoutedEventHandler(OnPasswordChanged);
			}
		}

		private static void OnPasswordChanged(object sender, RoutedEventArgs args)
		{
			PasswordBox passwordBox = sender as PasswordBox;
			// IsUpdating is raised around SetPassword so that the resulting
			// OnPasswordPropertyChanged leaves the box untouched. It is lowered afterwards so that
			// later binding changes write through again.
			SetIsUpdating(passwordBox, true);
			SetPassword(passwordBox, passwordBox.Password);
			SetIsUpdating(passwordBox, false);
		}
	}
}
