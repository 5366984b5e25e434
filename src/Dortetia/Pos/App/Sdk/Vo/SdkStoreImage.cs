/*
 * Serializable image record linked to an owner through Btype and Bid, with a name and a path. Its
 * constructors pass the id, or the id plus the enable flag and dates, to BaseSdkVO and keep only
 * the four image fields here.
 */
using System;
using Dortetia.Pos.App.Sdk.Util;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkStoreImage : BaseSdkVO
    {
        #region Constructors

        /// <summary>
        /// Passes the base class constant ID_NONE as the id.
        /// </summary>
        public SdkStoreImage()
            : base(ID_NONE)
        {
        }

        /// <summary>
        /// Id-only constructor; the image fields keep their defaults of 0 and null.
        /// </summary>
        public SdkStoreImage(Int64 id)
            : base(id)
        {

        }

        /// <summary>
        /// 全参构造函数
        /// <see cref="StoreBasics"/>
        /// </summary>
        /// <param name="id"></param>
        /// <param name="enable"></param>
        /// <param name="createdDate"></param>
        /// <param name="updatedDate"></param>
        /// <param name="btype"></param>
        /// <param name="bid"></param>
        /// <param name="name"></param>
        /// <param name="path"></param>
        public SdkStoreImage(Int64 id, int enable, String createdDate, String updatedDate, int btype, Int64 bid, String name, String path)
            : base(id,  enable, createdDate, updatedDate)
        {
            this.Btype = btype;
            this.Bid = bid;
            this.Name = name;
            this.Path = path;
        }

        #endregion

        #region Properties


        public int Btype { get; set; }
        public Int64 Bid { get; set; }
        public String Name { get; set; }
        public String Path { get; set; }

        #endregion

    }
}
