/*
 * Bindable customer category holding a name, a discount, a point flag and a default image path;
 * each setter raises a change notification only when the value actually differs, and DisplayName
 * formats the name and discount together for display.
 */
using System;
using App.Customers;

/// <summary>
/// 会员分类
/// </summary>
internal sealed class CustomerCategory2 : EntityBase
{
    /// <summary>
    /// Shared fallback category with the none id and a discount of 100; it is a mutable static
    /// instance, so a change made through it is seen by every piece of code that reads this field.
    /// </summary>
    public static CustomerCategory2 DefaultCustomerCategory = new CustomerCategory2() { Id = ID_NONE, Name = StringTable.edr(-923074964), Discount = 100 };

    private String m_name;
    public String Name {
        get { return this.m_name; }
        set {
            if (this.m_name != value) {
                this.m_name = value;
                this.RaisePropertyChanged(() => this.Name);
            }
        }
    }

    private decimal m_discount;
    public decimal Discount {
        get { return this.m_discount; }
        set {
            if (this.m_discount != value) {
                this.m_discount = value;
                this.RaisePropertyChanged(() => this.Discount);
            }
        }
    }

    private bool m_isPoint;
    public bool IsPoint {
        get { return this.m_isPoint; }
        set {
            if (this.m_isPoint != value) {
                this.m_isPoint = value;
                this.RaisePropertyChanged(() => this.IsPoint);
            }
        }
    }

    /// <summary>
    /// Public auto-property that serves as the backing store of DefaultImagePath; setting it
    /// directly skips the change notification.
    /// </summary>
    public string m_defaultImagePath { get; set; }

    public string DefaultImagePath {
        get { return this.m_defaultImagePath; }
        set {
            if (this.m_defaultImagePath != value) {
                this.m_defaultImagePath = value;
                this.RaisePropertyChanged(() => this.DefaultImagePath);
            }
        }
    }

    /// <summary>
    /// Derived from Name and Discount but raises no notification of its own, so a bound view does
    /// not refresh it when either of them changes.
    /// </summary>
    public string DisplayName {
        get {
            return string.Format(StringTable.edr(-923176580), Name, Discount);
        }
    }
}
