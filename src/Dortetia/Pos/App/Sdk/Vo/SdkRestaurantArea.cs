/*
 * A restaurant area with a name and a nullable table count.
 */
namespace Dortetia.Pos.App.Sdk.Vo
{
    using System;

    [Serializable]
    public class SdkRestaurantArea : BaseSdkVO
    {
        /// <summary>
        /// Starts with the base constant ID_NONE as its id.
        /// </summary>
        public SdkRestaurantArea()
            : base(ID_NONE)
        {
        }

        public SdkRestaurantArea(long id)
            : base(id)
        {
        }

        public string Name { get; set; }

        public int? TableNum { get; set; }
    }
}
