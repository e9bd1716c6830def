/*
 * Holds the quit reason a user gave for Go: an index into the four listed reasons and optional
 * free text.
 */
using MvvmCross.Commands;
using MeltaVo.Core.ViewModels;

namespace MeltaVo.Core.Model.Go
{
    public class GoQuitProvidedReason
    {
        public int ReasonIndex { get; set; } = -1;
        public string OtherReasonExplanation { get; set; }

        public string GetReason()
        {
            // Free text, when present, takes precedence over the index label. For example,
            // ReasonIndex 1 with no text gives "holidays".
            return string.IsNullOrEmpty(OtherReasonExplanation) ? GetCustomLabel() : OtherReasonExplanation;
        }

        public string CustomLabelAnalytics => GetCustomLabel();
        private string GetCustomLabel()
        {
            string result = string.Empty;
            // Index -1, the default when no choice was made, maps to "initial". Any index outside
            // -1..3 yields an empty string.
            switch (ReasonIndex)
            {
                case -1:
                    result = "initial";
                    break;
                case 0:
                    result = "notifications";
                    break;
                case 1:
                    result = "holidays";
                    break;
                case 2:
                    result = "not_interested";
                    break;
                case 3:
                    result = "other";
                    break;
            }
            return result;
        }
    }
}
