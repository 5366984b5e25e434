using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    /// <summary>
    /// 会员
    /// </summary>
    [Serializable]
    public class SdkCustomer : BaseSdkVO
    {
        /// <summary>
        /// New members start with Id 0 and enabled. SdkCustomerCategory stays null until set, so
        /// reading its Discount needs a null check first.
        /// </summary>
        public SdkCustomer()
            : this(BaseSdkVO.ID_NONE)
        {
        }

        /// <summary>
        /// A null Discount means the member type's Discount applies instead. Point and Money
        /// default to 0. Counts such as PetNum stay null when not provided. Birthday, JoinDate and
        /// ExpireDate are day-precision strings, not DateTime.
        /// </summary>
        public SdkCustomer(long id)
            : base(id)
        {
        }


        /// <summary>
        /// 会员类型
        /// </summary>
        public SdkCustomerCategory SdkCustomerCategory { get; set; }

        /// <summary>
        /// 系统生成的编号
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 生日，精确到天,如：2014-06-09
        /// </summary>
        public string Birthday { get; set; }

        /// <summary>
        /// 电话
        /// </summary>
        public string Tel { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// QQ
        /// </summary>
        public string QQ { get; set; }

        /// <summary>
        /// 电子邮箱
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        ///  折扣率 为空时使用会员类型的折扣
        /// </summary>
        public decimal? Discount { get; set; }

        /// <summary>
        /// 积分值
        /// </summary>
        public decimal Point { get; set; }

        /// <summary>
        /// 储值余额 
        /// </summary>
        public decimal Money { get; set; }

        /// <summary>
        /// 信用额度
        /// </summary>
        public int Credit { get; set; }

        /// <summary>
        /// 入会日期,精确到天,如：2014-06-09
        /// </summary>
        public string JoinDate { get; set; }

        /// <summary>
        /// 账户到期日期,精确到天,如：2014-06-09
        /// </summary>
        public string ExpireDate { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; }

        /// <summary>
        /// 持有的通票服务的数量
        /// </summary>
        public int? PassProductNum { get; set; }
        /// <summary>
        /// 持有的售卡的数量
        /// </summary>
        public int? ShoppingCardNum { get; set; }
        /// <summary>
        /// 持有的优惠券数量
        /// </summary>
        public int? CouponCodeNum { get; set; }
        /// <summary>
        /// 宠物数量
        /// </summary>
        public int? PetNum { get; set; }

        /// <summary>
        /// 连锁会员的前台显示的针对零售商的自定义值
        /// </summary>
        public String StoreCompany { get; set; }
    }
}
