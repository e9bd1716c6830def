/*
 * Extends BaseShift with an offer state, change tracking against an Original snapshot, and the
 * status text, icon and colours a shift view binds to. ShiftTitleStatus drives most of the output:
 * it picks the status colour and icon, decides whether the status row shows, and for Cancelled
 * fades several text colours to alpha 127. Each FormattedOld property compares one field of
 * Original with the current value and yields a labelled old value only when they differ; its
 * Hidden partner is true when that text is empty. Most display values are marked JsonIgnore, so
 * serialization keeps them out.
 */
using MileFen.Core.Common.Models;
using MileFen.Core.Extensions;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
using System;
using System.Drawing;
using Color = System.Drawing.Color;
using Newtonsoft.Json;
using MileFen.Core.Enums;

namespace MeltaVo.Core.Code.Schedule.Common
{
    public class Shift : BaseShift
    {
        /// <summary>
        /// The confirm button starts hidden. This flag and IsOffered are set through SetProperty
        /// from BaseShift rather than by plain assignment, unlike the auto-properties here.
        /// </summary>
        private bool _confirmButtonHidden = true;
        private bool _isOffered;

        public DateTime? LastChangeDate { get; set; }

        public DateTime? OfferDate { get; set; }

        public bool IsOffered
        {
            get => _isOffered;
            set => SetProperty(ref _isOffered, value);
        }

        public ShiftTitleStatus ShiftTitleStatus { get; set; }

        public bool ConfirmButtonHidden
        {
            get => _confirmButtonHidden;
            set => SetProperty(ref _confirmButtonHidden, value);
        }

        /// <summary>
        /// This is true only when both the confirm button and the accept and reject pair are
        /// hidden. It is virtual, so subclasses can replace the rule.
        /// </summary>
        [JsonIgnore] public virtual bool ButtonsHidden => ConfirmButtonHidden && AcceptAndRejectButtonsHidden;

        public bool AcceptAndRejectButtonsHidden { get; set; }

        /// <summary>
        /// Confirmed and Accepted map to the positive colour and Cancelled to the negative one.
        /// Rejected and every change status share one palette-dependent colour, and any other
        /// status, None included, falls to the link-text variant.
        /// </summary>
        [JsonIgnore] public Color StatusTextTintColor =>
            ShiftTitleStatus switch
            {
                ShiftTitleStatus.Confirmed => ColorSets.Positive,
                ShiftTitleStatus.Accepted => ColorSets.Positive,
                ShiftTitleStatus.Cancelled => ColorSets.Negative,
                ShiftTitleStatus.Rejected => new OpcoOverrideColor(SolneriaColors.BrandSecondary, ColorSets.Negative, ColorSets.LinkText),
                ShiftTitleStatus.TimeChanged => new OpcoOverrideColor(SolneriaColors.BrandSecondary, ColorSets.Negative, ColorSets.LinkText),
                ShiftTitleStatus.LocationChanged => new OpcoOverrideColor(SolneriaColors.BrandSecondary, ColorSets.Negative, ColorSets.LinkText),
                ShiftTitleStatus.ShiftChanged => new OpcoOverrideColor(SolneriaColors.BrandSecondary, ColorSets.Negative, ColorSets.LinkText),
                ShiftTitleStatus.TaskChanged => new OpcoOverrideColor(SolneriaColors.BrandSecondary, ColorSets.Negative, ColorSets.LinkText),
                _ => new OpcoOverrideColor(SolneriaColors.BrandSecondary, ColorSets.LinkText, ColorSets.LinkText)
            };

        [JsonIgnore] public Color ShiftOfferedBackgroundColor => new OpcoOverrideColor(SolneriaColors.BrandQuaternary, RalrenorColors.BrandPrimary1, PrinoraColors.Grey40);

        [JsonIgnore] public Color ShiftOfferedTextColor => new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIWhite, PrinoraColors.BrandPrimary2);

        public ShiftOriginal Original { get; set; }

        public bool LoadedFromCache { get; set; }

        [JsonIgnore]
        public virtual Color CurrentSituationTextTintColor
        {
            get
            {
                // For Cancelled, the body text keeps its RGB but its alpha becomes 127 of 255,
                // about half opacity. Only the first and third palette entries get this fade; the
                // second is always UIGrey60.
                var currentShiftTextColor = ColorSets.BodyText;

                if (ShiftTitleStatus == ShiftTitleStatus.Cancelled)
                {
                    currentShiftTextColor = Color.FromArgb(127, currentShiftTextColor.R, currentShiftTextColor.G, currentShiftTextColor.B);
                }

                return new OpcoOverrideColor(currentShiftTextColor, RalrenorColors.UIGrey60, currentShiftTextColor);
            }
        }

        public Color OldSituationTextTintColor
        {
            get
            {
                // Assigning to Color resolves the palette choice first, so the Cancelled fade
                // below applies to whichever colour was chosen.
                Color originalShiftTextColor = new OpcoOverrideColor(SolneriaColors.BrandQuaternary, RalrenorColors.UIGrey60, PrinoraColors.UIWhite);

                if (ShiftTitleStatus == ShiftTitleStatus.Cancelled)
                {
                    originalShiftTextColor = Color.FromArgb(127, originalShiftTextColor.R, originalShiftTextColor.G, originalShiftTextColor.B);
                }

                return originalShiftTextColor;
            }
        }

        [JsonIgnore]
        public virtual Color SectionTitleTextTintColor
        {
            get
            {
                // This is resolved to a Color before the Cancelled fade, as in
                // OldSituationTextTintColor.
                Color textColor = new OpcoOverrideColor(ColorSets.BrandColor, RalrenorColors.UIGrey60, ColorSets.BrandColor);

                if (ShiftTitleStatus == ShiftTitleStatus.Cancelled)
                {
                    textColor = Color.FromArgb(127, textColor.R, textColor.G, textColor.B);
                }

                return textColor;
            }
        }
        
        [JsonIgnore]
        public virtual Color DateAndSummaryTextTintColor
        {
            get
            {
                var textColor = ColorSets.BodyText;

                // For Cancelled, body text and UIGrey60 are each faded to alpha 127 and then
                // recombined, so every palette entry ends up faded. Other statuses return body
                // text unchanged.
                if (ShiftTitleStatus == ShiftTitleStatus.Cancelled)
                {
                    var defaultTextColor = Color.FromArgb(127, textColor.R, textColor.G, textColor.B);
                    textColor = new OpcoOverrideColor(defaultTextColor, Color.FromArgb(127, RalrenorColors.UIGrey60), defaultTextColor);
                }

                return textColor;
            }
        }

        /// <summary>
        /// Confirmed and Accepted get a check icon, Cancelled and each change status get a warning
        /// icon, and Rejected and any other status get an empty name.
        /// </summary>
        [JsonIgnore] public string StatusImageResource =>
            ShiftTitleStatus switch
            {
                ShiftTitleStatus.Confirmed => "basic_check",
                ShiftTitleStatus.Accepted => "basic_check",
                ShiftTitleStatus.Rejected => string.Empty,
                ShiftTitleStatus.Cancelled => "basic_warning",
                ShiftTitleStatus.TimeChanged => "basic_warning",
                ShiftTitleStatus.LocationChanged => "basic_warning",
                ShiftTitleStatus.ShiftChanged => "basic_warning",
                ShiftTitleStatus.TaskChanged => "basic_warning",
                _ => string.Empty
            };

        [JsonIgnore] public string FormattedShiftStatus => MessageUtils.GetText(ShiftTitleStatus, TextService, TextType.Title);

        /// <summary>
        /// The logic reduces to this: the status is hidden when its text is empty or the status is
        /// None or Accepted. For example, Confirmed with non-empty text is shown, while Accepted is
        /// hidden even though it has text and a check icon.
        /// </summary>
        [JsonIgnore] public virtual bool ShiftStatusHidden => !(!string.IsNullOrEmpty(FormattedShiftStatus) && ShiftTitleStatus != ShiftTitleStatus.None && ShiftTitleStatus != ShiftTitleStatus.Accepted) || ShiftTitleStatus == ShiftTitleStatus.None;

        /// <summary>
        /// The status row still shows for an offered shift, even when the status itself is hidden.
        /// </summary>
        [JsonIgnore] public bool ViewStatusHidden => ShiftStatusHidden && !IsOffered;

        /// <summary>
        /// Only Cancelled gives the negative tint.
        /// </summary>
        [JsonIgnore] public FeedbackTextFieldState FeedbackTextFieldState => ShiftTitleStatus == ShiftTitleStatus.Cancelled ? FeedbackTextFieldState.NegativeTint : FeedbackTextFieldState.Default;

        /// <summary>
        /// This is empty when there is no Original or the formatted time is unchanged, which makes
        /// OldTimeHidden true. Otherwise it is the label, a colon and the old value.
        /// </summary>
        [JsonIgnore] public string FormattedOldTime => Original != null && Original.FormattedTime != FormattedTime ? TextService.Format(Messages.Messages.shift_oldtime_text, TextType.Label) + ": " + Original.FormattedTime : string.Empty;

        [JsonIgnore] public bool OldTimeHidden => string.IsNullOrEmpty(FormattedOldTime);

        [JsonIgnore] public string FormattedOldDate => Original != null && Original.FormattedDate != FormattedDate ? TextService.Format(Messages.Messages.shift_olddate_text, TextType.Label) + ": " + Original.FormattedDate : string.Empty;

        [JsonIgnore] public bool OldDateHidden => string.IsNullOrEmpty(FormattedOldDate);

        [JsonIgnore] public string FormattedOldTask => Original != null && Original.Task != Task ? TextService.Format(Messages.Messages.shift_oldtask_text, TextType.Label) + ": " + Original.Task : string.Empty;

        [JsonIgnore] public bool OldTaskHidden => string.IsNullOrEmpty(FormattedOldTask);

        /// <summary>
        /// Company and location labels use TextType.Default, while time, date and task labels use
        /// TextType.Label.
        /// </summary>
        [JsonIgnore] public string FormattedOldCompany => Original != null && Original.Company != Company ? TextService.Format(Messages.Messages.shift_oldcompany_text, TextType.Default) + ": " + Original.Company : string.Empty;

        [JsonIgnore] public bool OldCompanyHidden => string.IsNullOrEmpty(FormattedOldCompany);

        [JsonIgnore] public string FormattedOldLocation => Original != null && Original.Location != Location ? TextService.Format(Messages.Messages.shift_oldlocation_text, TextType.Default) + ": " + Original.Location : string.Empty;

        [JsonIgnore] public bool OldLocationHidden => string.IsNullOrEmpty(FormattedOldLocation);

        [JsonIgnore] public string ButtonAcceptText => TextService.Format(Messages.Messages.shift_accept_action, TextType.Action);

        [JsonIgnore] public string ButtonDeclineText => TextService.Format(Messages.Messages.shift_decline_action, TextType.Action);

        [JsonIgnore] public string ShiftOfferedText => TextService.Format(Messages.Messages.shift_offered_text, TextType.Title);

        [JsonIgnore] public Color ImageTintIdleCheckedColor => ColorSets.BrandColor;

        [JsonIgnore] public Color ImageTintIdlePressedColor => ColorSets.BrandColor;

        /// <summary>
        /// The unchecked and disabled tints differ only in their second and third palette entries.
        /// </summary>
        [JsonIgnore] public Color ImageTintIdleUncheckedColor => new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey40, PrinoraColors.Grey40);

        [JsonIgnore] public Color ImageTintDisabledColor => new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey50, PrinoraColors.Grey10);

        [JsonIgnore] public Color ImageViewSelectedColor => ColorSets.Positive;

        [JsonIgnore] public Color ChevronTintColor => new OpcoOverrideColor(SolneriaColors.UISecondaryTint60, RalrenorColors.UIGrey50, PrinoraColors.Grey50);
    }
}
