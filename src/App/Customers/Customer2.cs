/*
 * Models one customer record whose every property setter stores the new value and raises a change
 * notification only when it differs from the stored one. Number, Password, Name and Tel carry
 * DataAnnotations rules for required, length and character set, which bound editors can check.
 * CreateDefault lazily builds a single shared placeholder customer that keeps the same reference
 * for the rest of the process. The column indexer passes straight through to EntityBase.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Dortetia.Pos.App.Sdk;
using Dortetia.Pos.App.Sdk.Entity;

namespace App.Customers
{
    /// <summary>
    /// 客户信息
    /// </summary>
    internal sealed class Customer2 : EntityBase
    {
        /// <summary>
        /// Shared placeholder returned by CreateDefault; stays null until the first call builds it.
        /// </summary>
        private static Customer2 _default = null;

        /// <summary>
        /// Returns the same instance on every call after the first, so a caller that changes its
        /// properties changes them for every later caller too.
        /// </summary>
        public static Customer2 CreateDefault()
        {
            //这里默认折扣为100
            int defaultDiscount = 100;

            // Only the first call enters this block, so the discount value and name text are read
            // once; later calls return the cached object as is.
            if (_default == null)
            {
                // Id takes ID_NONE from EntityBase and Number is empty, so this object matches no
                // stored customer; Name is a message text from StringTable.
                _default = new Customer2()
                {
                    Id = ID_NONE,
                    Number = string.Empty,
                    Name = StringTable.edr(-923176591),
                    Discount = defaultDiscount,
                    Money = 0,
                    Point = 0
                };
            }

            return _default;
        }
        #region 字段
        /// <summary>
        /// Backing field for CustomerCategory; stays null when no fetched category matches the
        /// customer's category during loading.
        /// </summary>
        private CustomerCategory2 _customerCategory;
        #endregion

        #region 构造
        #endregion

        #region 属性

        public CustomerCategory2 CustomerCategory
        {
            get { return _customerCategory; }
            set
            {
                if (_customerCategory != value)
                {
                    _customerCategory = value;
                    RaisePropertyChanged(() => CustomerCategory);
                }
            }
        }
        private string _number;

        /// <summary>
        /// Required rejects null and empty text, which RegularExpression itself lets through; the
        /// pattern then needs at least one ASCII letter or digit and nothing else, and the length
        /// cap is 20. "AB12" passes, "AB-12" fails the pattern, and 21 characters fail the length
        /// rule.
        /// </summary>
        [RegularExpression(@"^[A-Za-z0-9]+$", ErrorMessage = "[编号]格式不正确！有效字符：A-Za-z0-9")]
        [StringLength(20, ErrorMessage = "[编号]最大允许20个字符！")]
        [Required(ErrorMessage = "[编号]不能为空！")]
        public string Number
        {
            get { return _number; }
            set
            {
                if (_number != value)
                {
                    _number = value;
                    RaisePropertyChanged(() => Number);
                }
            }
        }
        private string _password;

        /// <summary>
        /// Same three rules as Number: required, ASCII letters and digits only, at most 20
        /// characters.
        /// </summary>
        [RegularExpression(@"^[A-Za-z0-9]+$", ErrorMessage = "[会员密码]格式不正确！有效字符：A-Za-z0-9")]
        [StringLength(20, ErrorMessage = "[会员密码]最大允许20个字符！")]
        [Required(ErrorMessage = "[会员密码]不能为空！")]
        public string Password
        {
            get { return _password; }
            set
            {
                if (_password != value)
                {
                    _password = value;
                    RaisePropertyChanged(() => Password);
                }
            }
        }
        private string _name;

        /// <summary>
        /// Name has no character-set rule, only required and at most 20 characters, so spaces and
        /// non-ASCII letters are allowed.
        /// </summary>
        [StringLength(20, ErrorMessage = "[姓名]最大允许20个字符！")]
        [Required(ErrorMessage = "[姓名]不能为空！")]
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }
        private string _birthday;

        /// <summary>
        /// Kept as plain text with no format check; whatever the service returns is shown and sent
        /// back unchanged.
        /// </summary>
        public string Birthday
        {
            get { return _birthday; }
            set
            {
                if (_birthday != value)
                {
                    _birthday = value;
                    RaisePropertyChanged(() => Birthday);
                }
            }
        }
        private string _tel;

        /// <summary>
        /// Digits only, so "13800000000" passes while "+86 138" or "138-0000" fails; required, and
        /// at most 20 characters.
        /// </summary>
        [RegularExpression(@"^[0-9]+$", ErrorMessage = "[电话]格式不正确！有效字符：0-9")]
        [Required(ErrorMessage = "[电话]不能为空！")]
        [StringLength(20, ErrorMessage = "[电话]最大允许20个字符！")]
        public string Tel
        {
            get { return _tel; }
            set
            {
                if (_tel != value)
                {
                    _tel = value;
                    RaisePropertyChanged(() => Tel);
                }
            }
        }
        private string _address;

        public string Address
        {
            get { return _address; }
            set
            {
                if (_address != value)
                {
                    _address = value;
                    RaisePropertyChanged(() => Address);
                }
            }
        }
        private string _qq;

        public string QQ
        {
            get { return _qq; }
            set
            {
                if (_qq != value)
                {
                    _qq = value;
                    RaisePropertyChanged(() => QQ);
                }
            }
        }
        private string _email;

        public string Email
        {
            get { return _email; }
            set
            {
                if (_email != value)
                {
                    _email = value;
                    RaisePropertyChanged(() => Email);
                }
            }
        }
        /// <summary>
        /// Nullable, so "no discount" (null) stays distinct from 0; the lifted != treats null and 0
        /// as different, so changing null to 0 still raises a notification.
        /// </summary>
        private Nullable<decimal> _discount;

        public Nullable<decimal> Discount
        {
            get { return _discount; }
            set
            {
                if (_discount != value)
                {
                    _discount = value;
                    RaisePropertyChanged(() => Discount);
                }
            }
        }
        private decimal _point;

        /// <summary>
        /// Loaded straight from the service value; no range check, so negative values are accepted.
        /// </summary>
        public decimal Point
        {
            get { return _point; }
            set
            {
                if (_point != value)
                {
                    _point = value;
                    RaisePropertyChanged(() => Point);
                }
            }
        }
        private decimal _money;

        public decimal Money
        {
            get { return _money; }
            set
            {
                if (_money != value)
                {
                    _money = value;
                    RaisePropertyChanged(() => Money);
                }
            }
        }
        private bool _isCredit;

        /// <summary>
        /// Set during loading from the service's integer Credit flag, true only when that flag
        /// equals 1.
        /// </summary>
        public bool IsCredit
        {
            get { return _isCredit; }
            set
            {
                if (_isCredit != value)
                {
                    _isCredit = value;
                    RaisePropertyChanged(() => IsCredit);
                }
            }
        }
        private string _joinDate;

        /// <summary>
        /// Stored as text like Birthday; no date parsing or ordering check against ExpireDate.
        /// </summary>
        public string JoinDate
        {
            get { return _joinDate; }
            set
            {
                if (_joinDate != value)
                {
                    _joinDate = value;
                    RaisePropertyChanged(() => JoinDate);
                }
            }
        }
        private string _expireDate;

        public string ExpireDate
        {
            get { return _expireDate; }
            set
            {
                if (_expireDate != value)
                {
                    _expireDate = value;
                    RaisePropertyChanged(() => ExpireDate);
                }
            }
        }
        private string _remarks;

        public string Remarks
        {
            get { return _remarks; }
            set
            {
                if (_remarks != value)
                {
                    _remarks = value;
                    RaisePropertyChanged(() => Remarks);
                }
            }
        }
        private int _passProductNum;

        /// <summary>
        /// The loader in CustomerEditViewModel does not assign this or the three count properties
        /// below, so on a loaded customer they keep their default of 0.
        /// </summary>
        public int PassProductNum
        {
            get { return _passProductNum; }
            set
            {
                if (_passProductNum != value)
                {
                    _passProductNum = value;
                    RaisePropertyChanged(() => PassProductNum);
                }
            }
        }
        private int _shoppingCardNum;

        public int ShoppingCardNum
        {
            get { return _shoppingCardNum; }
            set
            {
                if (_shoppingCardNum != value)
                {
                    _shoppingCardNum = value;
                    RaisePropertyChanged(() => ShoppingCardNum);
                }
            }
        }
        private int _couponCodeNum;

        public int CouponCodeNum
        {
            get { return _couponCodeNum; }
            set
            {
                if (_couponCodeNum != value)
                {
                    _couponCodeNum = value;
                    RaisePropertyChanged(() => CouponCodeNum);
                }
            }
        }
        private int _petNum;

        public int PetNum
        {
            get { return _petNum; }
            set
            {
                if (_petNum != value)
                {
                    _petNum = value;
                    RaisePropertyChanged(() => PetNum);
                }
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// Overrides the base column lookup but returns the base result unchanged, so every
        /// column's result comes from EntityBase.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                return base[columnName];
            }
        }
        #endregion
    }
}
