/*
 * Adds no members, so it carries exactly what SdkFirstSync carries.
 */
namespace Dortetia.Pos.App.Sdk.Vo
{
    using System;

    [Serializable]
    public class SdkSecondSync : SdkFirstSync
    {
        public SdkSecondSync()
        {
        }
    }
}
