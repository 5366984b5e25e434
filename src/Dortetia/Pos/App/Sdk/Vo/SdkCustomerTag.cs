/*
 * Holds a customer tag's name; the parameterless constructor passes ID_NONE to the base.
 */
using System;

namespace  Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkCustomerTag : BaseSdkVO
    {
		public SdkCustomerTag():base(ID_NONE)
		{
		}

		public SdkCustomerTag(long id):base(id)
		{
		}

        public string Name { get; set; }
    }
}
