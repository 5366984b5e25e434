/*
 * Serializable product option type with no members and no base class beyond object.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkProductOption
    {
        public SdkProductOption()
        {
        }
    }
}
