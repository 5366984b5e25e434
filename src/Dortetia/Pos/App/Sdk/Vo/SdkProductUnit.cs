/*
 * A named unit of measure for products.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkProductUnit : BaseSdkVO
    {
        public SdkProductUnit()
            : base(ID_NONE)
        {
        }

        public SdkProductUnit(long id)
            : base(id)
        {
        }

        /// <summary>
        /// Forwards id, enable and both date strings to the base, then sets Name as given.
        /// </summary>
        public SdkProductUnit(long id, int enable, string createdDate, string updatedDate, string name)
            : base(id, enable, createdDate, updatedDate)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
