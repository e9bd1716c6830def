using System.Collections.Generic;

namespace MeltaVo.Core.Code.Go.Common
{
    /// <summary>
    /// Go settings data class.
    /// </summary>
    public class GoSettingsData
    {
        /// <summary>
        /// Go settings active
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// List of GoLocations
        /// </summary>
        public List<GoProfileLocation> GoLocations { get; set; }

        /// <summary>
        /// List of GoCategoryItem
        /// </summary>
        public List<GoCategoryItem> GoOtherItems { get; set; }
    }

    /// <summary>
    /// Go settings profile locations.
    /// </summary>
    public class GoProfileLocation
    {
        /// <summary>
        /// Category Name
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// City
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// Postal Code
        /// </summary>
        public string PostalCode { get; set; }
    }

    /// <summary>
    /// Go settings category items
    /// </summary>
    public class GoCategoryItem
    {
        /// <summary>
        /// Category name
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// List of GoItemInfo
        /// </summary>
        public List<GoItemInfo> GoItems { get; set; }

    }

    /// <summary>
    /// Go settings item info.
    /// </summary>
    public class GoItemInfo
    {
        /// <summary>
        /// Code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }
    }
}
