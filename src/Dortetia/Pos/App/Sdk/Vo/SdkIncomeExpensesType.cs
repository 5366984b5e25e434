/*
 * An income or expense category: the base fields plus one free-text Content string.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkIncomeExpensesType : BaseSdkVO
    {
        public SdkIncomeExpensesType()
        {
        }

        public string Content { get; set; }
    }
}
