/*
 * Gives a product attribute a display alias and an int flag for showing it in the frontend.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkProductAttributeAlias : BaseSdkVO
    {
        public SdkProductAttributeAlias()
            : base(ID_NONE)
        {
        }

        public SdkProductAttributeAlias(long id)
            : base(id)
        {
        }

        /// <summary>
        /// Forwards id, enable and the two date strings to the base, then sets the three own
        /// properties as given; the dates stay strings.
        /// </summary>
        public SdkProductAttributeAlias(long id, int enable, string createdDate, string updatedDate, string name, string alias, int showInFrontend)
            : base(id, enable, createdDate, updatedDate)
        {
            Name = name;
            Alias = alias;
            ShowInFrontend = showInFrontend;
        }

        public string Name { get; set; }
        public string Alias { get; set; }
        public int ShowInFrontend { get; set; }
    }
}
