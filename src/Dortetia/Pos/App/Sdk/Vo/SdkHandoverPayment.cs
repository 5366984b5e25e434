/*
 * One payment line of a handover: a business type and payment code with how many payments there
 * were and their total amount.
 */
using System;
using Dortetia.Pos.App.Sdk.Dao;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkHandoverPayment : BaseSdkVO
    {
        public SdkHandoverPayment()
        {
        }

        public int BussinessType { get; set; }
        public int Code { get; set; }
        public int Count { get; set; }
        public decimal Amount { get; set; }
    }
}
