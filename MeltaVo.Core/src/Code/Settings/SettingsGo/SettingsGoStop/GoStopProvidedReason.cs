/*
 * Turns a reason choice, made of an index and an optional free-text explanation, into text. The
 * explanation wins when present; otherwise a fixed label is picked from the index, and that label
 * is also exposed for analytics.
 */
#nullable enable
namespace MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoStop
{
    public class GoStopProvidedReason
    {
        public int ReasonIndex { get; set; } = -1;

        public string? OtherReasonExplanation { get; set; }

        public string GetReason()
        {
            // An empty explanation counts as absent, so an explanation of "" with ReasonIndex 1
            // yields "holidays".
            return string.IsNullOrEmpty(OtherReasonExplanation) ? GetCustomLabel() : OtherReasonExplanation!;
        }

        public string CustomLabelAnalytics => GetCustomLabel();

        private string GetCustomLabel()
        {
            var analyticsLabel = string.Empty;
            // Only indexes -1 to 3 have labels; any other value, such as 7, matches no case and
            // returns an empty string.
            switch (ReasonIndex)
            {
                case -1:
                    analyticsLabel = "initial";
                    break;
                case 0:
                    analyticsLabel = "notifications";
                    break;
                case 1:
                    analyticsLabel = "holidays";
                    break;
                case 2:
                    analyticsLabel = "not_interested";
                    break;
                case 3:
                    analyticsLabel = "other";
                    break;
            }

            return analyticsLabel;
        }
    }
}
