using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    /// <summary>
    /// 外币汇率
    /// </summary>
    [Serializable]
    public class SdkCurrencyExchangeRate : BaseSdkVO
    {
        /// <summary>
        /// Id 0 and enabled by default. Rate is a decimal against RMB, which avoids binary
        /// floating-point rounding.
        /// </summary>
        public SdkCurrencyExchangeRate()
            : base()
        {
        }

        /// <summary>
        /// 代码
        /// </summary>
        public String Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// 对人民币汇率
        /// </summary>
        public Decimal Rate { get; set; }
    }
}
