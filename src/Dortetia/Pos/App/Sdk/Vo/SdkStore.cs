/*
 * Serializable store record that, unlike the other value objects here, does not derive from
 * BaseSdkVO, so it carries its own UserId, Enable and date fields. It offers three constructors:
 * an empty one, one that takes only the user id, and a full one that sets every property except
 * IndustryName.
 */
using System;
using Dortetia.Pos.App.Sdk.Util;
using Dortetia.Pos.App.Sdk.Enumerable;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkStore 
    {
        #region Constructors

        public SdkStore()
        {
            // Sets UserId to 0 instead of leaving the nullable id null, so a default store reads
            // as user 0.
            this.UserId = 0L;
        }
        /// <summary>
        /// 设置用户登录参数构造函数
        /// </summary>
        /// <param name="userId"></param>
        public SdkStore(Int64 userId)
        {
            UserId = userId;
        }

        /// <summary>
        /// 全参构造函数
        /// <see cref="StoreBasics"/>
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="enable"></param>
        /// <param name="createdDate"></param>
        /// <param name="updatedDate"></param>
        /// <param name="isMaster"></param>
        /// <param name="masterId"></param>
        /// <param name="company"></param>
        /// <param name="tel"></param>
        /// <param name="address"></param>
        /// <param name="industry"></param>
        /// <param name="vip"></param>
        public SdkStore(Int64? userId, int enable, String createdDate, String updatedDate, int? isMaster, Int64? masterId, String company, String tel, String address, int? industry, int? vip)
        {
            // UserId, IsMaster, MasterId, Industry and Vip are nullable and stored as given, so a
            // null passes straight through; Enable is a plain int.
            this.UserId = userId;
            this.Enable = enable;
            this.CreatedDate = createdDate;
            this.UpdatedDate = updatedDate;
            this.IsMaster = isMaster;
            this.MasterId = masterId;
            this.Company = company;
            this.Tel = tel;
            this.Address = address;
            this.Industry = industry;
            this.Vip = vip;
        }

        #endregion

        #region Properties


        public Int64? UserId { get; set; }
        public int Enable { get; set; }
        public String CreatedDate { get; set; }
        public String UpdatedDate { get; set; }
        public int? IsMaster { get; set; }
        public Int64? MasterId { get; set; }
        public String Company { get; set; }
        public String Tel { get; set; }
        public String Address { get; set; }
        public int? Industry { get; set; }
        public int? Vip { get; set; }
        /// <summary>
        /// No constructor sets this, so it stays null until assigned.
        /// </summary>
        public String IndustryName { get; set; }

        #endregion

    }
}
