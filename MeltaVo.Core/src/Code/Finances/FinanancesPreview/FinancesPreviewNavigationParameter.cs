/*
 * Bundles the Base64 document, title, opening screen's type and analytics value passed to the
 * preview.
 */
using System;

namespace MeltaVo.Core.Code.Finances.FinanancesPreview
{
    public class FinancesPreviewNavigationParameter
    {
        public string DocumentAsBase64String { get; set; }
        public string ScreenTitle { get; set; }
        public Type ParentViewModelType { get; set; }
        public int? AnalyticsParameterValue { get; set; }
    }
}
