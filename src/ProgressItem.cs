/*
 * Holds the display state of one progress row in the data management dialog: a title, a maximum, a
 * current value and a count, plus two values derived from them for binding. CountVisibility shows
 * the counter only when Count is positive, and Foreground picks a colour name from the sign of
 * Value. The setters raise no change notification, so views see these values only when they read
 * them.
 */
using App.Customers;
using MahApps.Metro.Controls.Dialogs;

/// <summary>
/// 数据管理对话框进度模型
/// </summary>
sealed class ProgressItem : ValidatableViewModel
{
    #region Fields

    private string _title;

    private decimal _maximum;

    private decimal _value;

    private int _count; 
    #endregion

    #region Properties

    /// <summary>
    /// 标题
    /// </summary>
    public string Title
    {
        get { return _title; }
        set
        {
            _title = value;
        }
    }

    /// <summary>
    /// 最大值
    /// </summary>
    public decimal Maximum
    {
        get { return _maximum; }
        set
        {
            _maximum = value;
        }
    }

    /// <summary>
    /// 值
    /// </summary>
    public decimal Value
    {
        get { return _value; }
        set
        {
            _value = value;
        }
    }

    /// <summary>
    /// 个数
    /// </summary>
    public int Count
    {
        get { return _count; }
        set
        {
            _count = value;
        }
    }

    /// <summary>
    /// 显示计数器
    /// </summary>
    public System.Windows.Visibility CountVisibility
    {
        get
        {
            if (Count > 0)
                return System.Windows.Visibility.Visible;
            else
                return System.Windows.Visibility.Collapsed;
        }
    }

    /// <summary>
    /// 状态服色
    /// </summary>
    public string Foreground
    {
        get
        {
            // Only the sign decides: -1 gives Red, 0 gives Black and 2.5 gives Blue.
            if (Value < 0)
                return "Red";
            else if (Value > 0)
                return "Blue";
            else
                return "Black";
        }
    }

    #endregion
}
