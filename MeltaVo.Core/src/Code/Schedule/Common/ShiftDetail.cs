/*
 * Extends a shift with the data for its detail screen: notes, links, phone, address, history and
 * the offer-button flags. It also derives display state from that data. Every computed member is
 * marked JsonIgnore, so only the settable fields serialize. The Hidden properties turn empty or
 * missing values into visibility flags. The color overrides fade text to alpha 127 when the title
 * status is Cancelled. ShiftsMapper.CreateShiftDetail sets the offer flags before it maps the base
 * shift, because the overridden ButtonsHidden reads them.
 */
using System.Drawing;
using Newtonsoft.Json;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Schedule.Common
{
    public class ShiftDetail : Shift
    {
        public string                   Memo            { get; set; }
        public string                   Instructions    { get; set; }
        public string                   VideoUrl        { get; set; }
        public string                   WebUrl          { get; set; }
        public string                   PhoneNumber     { get; set; }
        public ShiftAddress             Address         { get; set; }
        public List<ShiftHistoryItem>   History         { get; set; }
        /// <summary>
        /// True when the server's allowed actions lack Offer; it feeds into ButtonsHidden below.
        /// </summary>
        public bool                     OfferButtonHidden { get; set; }
        public bool                     RevokeOfferButtonHidden { get; set; }

        /// <summary>
        /// All buttons count as hidden only if the base buttons and both offer buttons are hidden,
        /// so a single visible offer or revoke button makes this false.
        /// </summary>
        [JsonIgnore]
        public override bool            ButtonsHidden
        {
            get => base.ButtonsHidden && OfferButtonHidden && RevokeOfferButtonHidden;
        }

        [JsonIgnore]
        public override bool            ShiftStatusHidden
        {
            get => string.IsNullOrEmpty(FormattedShiftStatus) || ShiftTitleStatus == ShiftTitleStatus.None;
        }

        /// <summary>
        /// A null History gives a null count, which compares as false, so null and empty both mean
        /// no history.
        /// </summary>
        [JsonIgnore]
        public bool                     HasHistory
        {
            get => History?.Count > 0;
        }

        [JsonIgnore]
        public bool                     PhoneNumberHidden
        {
            get => string.IsNullOrEmpty(PhoneNumber);
        }

        [JsonIgnore]
        public bool                     AddressHidden
        {
            get => Address == null;
        }

        /// <summary>
        /// The location block stays visible while either a location string or an address exists,
        /// and hides only when both are missing.
        /// </summary>
        [JsonIgnore]
        public bool                     LocationHidden
        {
            get => string.IsNullOrEmpty(Location) && AddressHidden;
        }

        [JsonIgnore]
        public bool                     WebUrlHidden
        {
            get => string.IsNullOrEmpty(WebUrl);
        }

        [JsonIgnore]
        public bool                     VideUrlHidden
        {
            get => string.IsNullOrEmpty(VideoUrl);
        }

        [JsonIgnore]
        public bool                     MemoHidden
        {
            get => string.IsNullOrEmpty(Memo);
        }

        [JsonIgnore]
        public bool                     InstructionsHidden
        {
            get => string.IsNullOrEmpty(Instructions);
        }

        [JsonIgnore]
        public Color                    ShiftHistoryColor
        {
            get => ColorSets.SubtleBodyText;
        }

        /// <summary>
        /// A Cancelled shift passes the second color at alpha 127, about half of full opacity 255,
        /// with its RGB kept; every other status passes it at full alpha.
        /// </summary>
        [JsonIgnore]
        public override Color           SectionTitleTextTintColor
        {
            get
            {
                if (ShiftTitleStatus == ShiftTitleStatus.Cancelled)
                {
                    Color cc = RalrenorColors.BrandPrimary1;
                    return (Color)new OpcoOverrideColor((RgnColor)base.SectionTitleTextTintColor,
                                                        (RgnColor)Color.FromArgb(127, cc.R, cc.G, cc.B),
                                                        (RgnColor)base.SectionTitleTextTintColor);
                }

                return (Color)new OpcoOverrideColor((RgnColor)base.SectionTitleTextTintColor,
                                                    (RgnColor)RalrenorColors.BrandPrimary1,
                                                    (RgnColor)base.SectionTitleTextTintColor);
            }
        }

        /// <summary>
        /// The override color is resolved first and then rebuilt with alpha 127 for a Cancelled
        /// shift, so whichever color the override yields gets faded.
        /// </summary>
        [JsonIgnore]
        public override Color           CurrentSituationTextTintColor
        {
            get
            {
                Color a = (Color)new OpcoOverrideColor((RgnColor)ColorSets.BodyText,
                                                       (RgnColor)RalrenorColors.UIGrey60,
                                                       (RgnColor)ColorSets.BodyText);
               
                if (ShiftTitleStatus == ShiftTitleStatus.Cancelled)
                {
                    a = Color.FromArgb(127, a.R, a.G, a.B);    
                }

                return a;
            }
        }
    }
}
