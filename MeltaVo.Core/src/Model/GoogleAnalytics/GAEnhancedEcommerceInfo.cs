/*
 * Data for a Google Analytics enhanced ecommerce hit: one product action that lists its products,
 * plus product impressions, each tied to a list name.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Model.GoogleAnalytics
{
    public class GAEnhancedEcommerceInfo
    {
        public GAProductAction ProductAction { get; set; }
        public List<GAProductView> ProductViews { get; set; }

    }

    public class GAProduct
    {
        public string Id { get; set; }
        /// <summary>
        /// Custom dimension values keyed by their numeric dimension index.
        /// </summary>
        public Dictionary<int, string> CustomDimensions { get; set; }
    }

    public class GAProductAction
    {
        public GAProductActionType ActionType { get; set; }
        public string ListName { get; set; }
        public string TransactionId { get; set; }
        public List<GAProduct> Products { get; set; }
    }

    public class GAProductView
    {
        public GAProduct Product { get; set; }
        public string ListName { get; set; }
    }
}
