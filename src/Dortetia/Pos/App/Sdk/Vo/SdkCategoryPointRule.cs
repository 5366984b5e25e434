using System.ComponentModel.DataAnnotations;

namespace Dortetia.Pos.App.Sdk.Vo
{
    /// <summary>
    /// 分类积分计算规则
    /// </summary>
    public class SdkCategoryPointRule : BaseSdkVO
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public SdkCategoryPointRule()
        {

        }
        /// <summary>
        /// 分类ID
        /// </summary>
        private long categoryId;

        /// <summary>
        /// 规则类型
        /// </summary>
        private int ruleType;

        /// <summary>
        /// 积分固定值
        /// </summary>
        private decimal fixedPoint;

        /// <summary>
        /// 零售价百分比
        /// </summary>
        private decimal sellPricePercent;

        /// <summary>
        /// 分类ID
        /// </summary>
        public long CategoryId {
            // Plain backing-field accessors with no validation; any value is stored as given.
            set { this.categoryId = value; }
            get { return categoryId; }
        }


        /// <summary>
        /// 规则类型 0:固定积分  1:按零售价百分比
        /// </summary>
        public int RuleType
        {
            // Selects which value applies: 0 uses FixedPoint, 1 uses SellPricePercent. Both fields
            // are stored whatever the type.
            set { this.ruleType = value; }
            get { return ruleType; }
        }


        /// <summary>
        /// 积分固定值  规则类型固定积分时，此属性可用
        /// </summary>
        public decimal FixedPoint
        {
            // A flat number of points, meaningful only when RuleType is 0.
            set { this.fixedPoint = value; }
            get { return fixedPoint; }
        }


        /// <summary>
        /// 零售价百分比  小数点表示，如0.1就是表示零售价的10% 规则类型按零售价百分比时，此属性可用
        /// </summary>
        public decimal SellPricePercent
        {
            // A fraction, not a percent: 0.1 on a retail price of 50 earns 5 points.
            set { this.sellPricePercent = value; }
            get { return sellPricePercent; }
        }
    }
}
