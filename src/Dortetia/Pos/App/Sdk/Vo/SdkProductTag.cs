/*
 * A product tag holding only a name on top of the base fields.
 */
namespace Dortetia.Pos.App.Sdk.Vo
{
    using System;

    [Serializable]
    public class SdkProductTag : BaseSdkVO
    {
        public SdkProductTag()
            : base(ID_NONE)
        {
        }

        public SdkProductTag(long id)
            : base(id)
        {
        }

        /// <summary>
        /// Forwards id, enable and both date strings to the base, then sets Name.
        /// </summary>
        public SdkProductTag(long id, int enable, string createdDate, string updatedDate, string name)
            : base(id, enable, createdDate, updatedDate)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
