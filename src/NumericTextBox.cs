/*
 * A TextBox that keeps a two-way bindable decimal Number in step with its Text. Typing updates
 * Number, setting Number rewrites Text, and losing focus rewrites Text from Number. Text that
 * fails to parse leaves Number unchanged and marks the Number binding invalid.
 */
using System.Windows;
using System.Windows.Controls;

/// <summary>
/// 数字输入框
/// </summary>
internal sealed class NumericTextBox : TextBox
{
    public static readonly DependencyProperty NumberProperty = DependencyProperty.Register(StringTable.edr(-923103169), typeof(decimal), typeof(NumericTextBox), new FrameworkPropertyMetadata(0m, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnNumberChanged));

    private static void OnNumberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        NumericTextBox box = (NumericTextBox)d;
        decimal value = (decimal)e.NewValue;
        decimal current;
        // Text that already shows the value is left alone, which stops the TextChanged handler's
        // write to Number from echoing back into Text while the user types. Blank text counts as
        // zero.
        if (string.IsNullOrWhiteSpace(box.Text) ? value == decimal.Zero : (decimal.TryParse(box.Text, out current) && current == value))
        {
            return;
        }

        box.Text = value.ToString();
    }

    public NumericTextBox()
    {
        this.TextChanged += new TextChangedEventHandler(OnTextChanged);
        this.LostFocus += new RoutedEventHandler(OnLostFocus);
    }

    public decimal Number
    {
        get { return (decimal)this.GetValue(NumberProperty); }
        set { this.SetValue(NumberProperty, value); }
    }

    private void OnLostFocus(object sender, RoutedEventArgs e)
    {
        // Normalizes the text on leaving: blank text becomes 0, and unparseable text reverts to
        // the last valid Number.
        this.Text = this.Number.ToString();
    }

    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (string.IsNullOrWhiteSpace(this.Text))
        {
            this.Number = decimal.Zero;
            return;
        }

        decimal value;
        if (decimal.TryParse(this.Text, out value))
        {
            this.Number = decimal.Parse(value.ToString());
            return;
        }

        ValidationError error = new ValidationError(new ExceptionValidationRule(), this.GetBindingExpression(NumberProperty));
        error.ErrorContent = StringTable.edr(-923103192);
        Validation.MarkInvalid(this.GetBindingExpression(NumberProperty), error);
    }
}
