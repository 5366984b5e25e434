/*
 * Serializable store option made of a numeric Name and a string Value. The full constructor hands
 * the id and enable flag to BaseSdkVO, and the empty one passes ID_NONE.
 */
using System;
using Dortetia.Pos.App.Sdk.Util;
using Dortetia.Pos.App.Sdk.Enumerable;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkStoreOption : BaseSdkVO
    {
        #region Constructors

        public SdkStoreOption()
            : base(ID_NONE)
        {
        }

        public SdkStoreOption(long id)
            : base(id)
        {
        }

        /// <summary>
        /// 全参构造函数
        /// <see cref="StoreOption"/>
        /// </summary>
        /// <param name="id"></param>
        /// <param name="enable"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public SdkStoreOption(Int64 id, int enable, int name, String value)
            : base(id, enable)
        {
            this.Name = name;
            this.Value = value;
        }

        #endregion

        #region Properties


        /// <summary>
        /// This is an int rather than text, so each option is named by a number while Value keeps
        /// its setting as a string.
        /// </summary>
        public int Name { get; set; }
        public String Value { get; set; }

        #endregion

    }
}
