/*
 * Internal sealed reply that keeps a version text in a private field behind Get and Set methods,
 * next to a DownloadUrl property.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.Notice
{
    [Serializable]
    internal sealed class ShopVersionInfoResponse : ApiResponse
    {
        private string versionInfo;

        public ShopVersionInfoResponse()
        {
        }

        /// <summary>
        /// Returns null until SetVersionInfo has run, because nothing else assigns the field.
        /// </summary>
        public string GetVersionInfo()
        {
            return versionInfo;
        }

        public void SetVersionInfo(string value)
        {
            versionInfo = value;
        }

        /// <summary>
        /// Where the new version's package is downloaded from.
        /// </summary>
        public string DownloadUrl { get; set; }
    }
}
