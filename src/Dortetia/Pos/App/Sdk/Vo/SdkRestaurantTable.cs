/*
 * A table in a restaurant area, linked by RestaurantAreaId, with number and name strings and a
 * TableOrder int.
 */
namespace Dortetia.Pos.App.Sdk.Vo
{
    using System;

    [Serializable]
    public class SdkRestaurantTable : BaseSdkVO
    {
        public SdkRestaurantTable()
            : base(ID_NONE)
        {
        }

        public SdkRestaurantTable(long id)
            : base(id)
        {
        }

        public long RestaurantAreaId { get; set; }

        public string Number { get; set; }

        public string Name { get; set; }

        public int TableOrder { get; set; }
    }
}
