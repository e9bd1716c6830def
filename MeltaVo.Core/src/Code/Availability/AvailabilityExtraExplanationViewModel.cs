using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Text;
using MileFen.Core.Resources.ColorSets;
using System.Drawing;
using Messages = MeltaVo.Core.Messages.Messages;

namespace MeltaVo.Core.Code.Availability
{
    /// <summary>
    /// Static explanation modal. All texts are formatted from message resources on each get, with
    /// no state kept.
    /// </summary>
    [Modal]
    public class AvailabilityExtraExplanationViewModel : BaseViewModel
    {
        /// <summary>
        /// Returns a static reference to Analytics Component Name.
        /// </summary>
        public static string AnalyticsComponentName => ScreenAnalytics.AvailabilityExtraExplanation;

        /// <summary>
        /// Method to return the Analytics Component Name.
        /// </summary>
        /// <returns>Returns the Analytics Component Name.</returns>
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// The Close Image with resource name as value.
        /// </summary>
        public string ImageResourceClose => "basic_close";

        /// <summary>
        /// The Page Title.
        /// </summary>
        public string ScreenTitle => TextService.Format(
            Messages.Messages.availabilityextraexplanation_screentitle_title,
            TextType.Title);

        /// <summary>
        /// The title text tint color.  
        /// </summary>
        public Color TextTintColorTitle => ColorSets.TitleText;

        /// <summary>
        /// The body text tint color.  
        /// </summary>
        public Color TextTintColorBody => ColorSets.BodyText;

        /// <summary>
        /// The first title.
        /// </summary>
        public string TitleTextFirst => TextService.Format(
            Messages.Messages.availabilityextraexplanation_first_explanation_title,
            TextType.Title);

        /// <summary>
        /// The first body.
        /// </summary>
        public string BodyTextFirst => TextService.Format(
            Messages.Messages.availabilityextraexplanation_first_explanation_body,
            TextType.Body);

        /// <summary>
        /// The second title.
        /// </summary>
        public string TitleTextSecond => TextService.Format(
            Messages.Messages.availabilityextraexplanation_second_explanation_title,
            TextType.Title);

        /// <summary>
        /// The second body.
        /// </summary>
        public string BodyTextSecond => TextService.Format(
            Messages.Messages.availabilityextraexplanation_second_explanation_body,
            TextType.Body);
    }
}
