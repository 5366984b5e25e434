/*
 * Describes a shopping card rule by a name and a number of valid days, built empty and then filled
 * through its properties. It adds no checks, so a zero or negative day count is stored as given.
 */
using Dortetia.Pos.App.Sdk.Util;

namespace Dortetia.Pos.App.Sdk.Vo
{
    public class SdkShoppingCardRule : BaseSdkVO
    {
        /// <summary>
        ///名称 
        /// </summary>
        private string name;

        /// <summary>
        ///有效天数 
        /// </summary>
        private int durationInDays;

        public SdkShoppingCardRule()
        {
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public int DurationInDays
        {
            get
            {
                return durationInDays;
            }
            set
            {
                durationInDays = value;
            }
        }
    }
}
