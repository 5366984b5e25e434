using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using GalaSoft.MvvmLight;

namespace App.Customers
{
    /// <summary>
    /// 实体基类：id、全局唯一ID、启用状态、创建及更新日期，以及按属性上的验证特性进行的数据验证
    /// </summary>
    internal abstract class EntityBase : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// 无ID, id为0
        /// </summary>
        public static readonly long ID_NONE = 0;

        /// <summary>
        /// 全部数据类型的特殊id值
        /// </summary>
        public static readonly long ID_ALL = -1;

        /// <summary>
        /// 启用状态的值
        /// </summary>
        public static readonly int ENABLE_ENABLED = 1;

        /// <summary>
        /// 禁用状态的值
        /// </summary>
        public static readonly int ENABLE_DISABLED = 0;

        private long id;
        private string uid;
        private int enable;
        private string createdDate;
        private string updatedDate;

        /// <summary>
        /// 最近一次验证通过的属性名
        /// </summary>
        protected HashSet<string> _validPropertyNames = new HashSet<string>();

        /// <summary>
        /// 最近一次验证的错误信息
        /// </summary>
        protected string _error;

        public EntityBase()
            : this(ID_NONE)
        {
        }

        public EntityBase(long id)
            : this(id, ENABLE_ENABLED, string.Empty, string.Empty)
        {
        }

        public EntityBase(long id, int enable, string createdDate, string updatedDate)
        {
            this.id = id;
            this.enable = enable;
            this.createdDate = createdDate;
            this.updatedDate = updatedDate;
        }

        public long Id
        {
            get { return id; }
            set { Set(() => Id, ref id, value); }
        }

        /// <summary>
        /// 全局唯一ID，同一数据在不同设备上，都应有相同的此ID
        /// </summary>
        public string Uid
        {
            get { return uid; }
            set { Set(() => Uid, ref uid, value); }
        }

        public int Enable
        {
            get { return enable; }
            set { Set(() => Enable, ref enable, value); }
        }

        public string CreatedDate
        {
            get { return createdDate; }
            set { Set(() => CreatedDate, ref createdDate, value); }
        }

        public string UpdatedDate
        {
            get { return updatedDate; }
            set { Set(() => UpdatedDate, ref updatedDate, value); }
        }

        public string Error
        {
            get { return _error; }
        }

        /// <summary>
        /// True when every property that carries a validation attribute passed its latest check.
        /// A property that has not been checked yet does not count as valid.
        /// </summary>
        public bool IsValidated
        {
            get
            {
                return GetType().GetProperties()
                    .Where(p => p.GetCustomAttributes(typeof(ValidationAttribute), true).Length > 0)
                    .All(p => _validPropertyNames.Contains(p.Name));
            }
        }

        /// <summary>
        /// Checks one property against its validation attributes. The first failing attribute
        /// supplies the message; null means the property is valid.
        /// </summary>
        public virtual string this[string columnName]
        {
            get
            {
                PropertyInfo property = GetType().GetProperty(columnName);
                object value = property.GetValue(this, null);
                foreach (ValidationAttribute attribute in property.GetCustomAttributes(typeof(ValidationAttribute), true))
                {
                    if (!attribute.IsValid(value))
                    {
                        _validPropertyNames.Remove(property.Name);
                        _error = attribute.ErrorMessage;
                        return _error;
                    }
                }
                _validPropertyNames.Add(property.Name);
                _error = null;
                return _error;
            }
        }
    }
}
