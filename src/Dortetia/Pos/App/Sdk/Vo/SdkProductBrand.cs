/*
 * A product brand record holding only a name on top of the base fields.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkProductBrand : BaseSdkVO
    {
        public SdkProductBrand()
        {
        }

        public string Name { get; set; }
    }
}
