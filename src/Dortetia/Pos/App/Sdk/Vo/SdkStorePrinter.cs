/*
 * Serializable printer record with a name and an int print type. It can be built empty with
 * ID_NONE, from an id alone, or with an id, enable flag and dates for BaseSdkVO plus its own two
 * fields.
 */
using System;
using Dortetia.Pos.App.Sdk.Util;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkStorePrinter : BaseSdkVO
    {
        #region Constructors

        public SdkStorePrinter()
            : base(ID_NONE)
        {
        }

        public SdkStorePrinter(Int64 id)
            : base(id)
        {
        }

        /// <summary>
        /// 全参构造函数
        /// <see cref="StorePrinterVO"/>
        /// </summary>
        /// <param name="id"></param>
        /// <param name="enable"></param>
        /// <param name="createdDate"></param>
        /// <param name="updatedDate"></param>
        /// <param name="name"></param>
        /// <param name="printType"></param>
        public SdkStorePrinter(Int64 id,int enable, String createdDate, String updatedDate, String name, int printType)
            : base(id, enable, createdDate, updatedDate)
        {
            this.Name = name;
            this.PrintType = printType;
        }

        #endregion
 
        #region Properties

        public String Name { get; set; }
        /// <summary>
        /// Stored as an int and never checked here, so any value is accepted.
        /// </summary>
        public int PrintType { get; set; }
        #endregion
    }
}
