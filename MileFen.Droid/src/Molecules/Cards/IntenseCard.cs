/*
 * Gives a Card the intense card look by overwriting part of the subtle style after Card.ApplyStyle
 * has set all of it.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Resources.Styles.Cards;

namespace MileFen.Droid.Source.Molecules.Cards
{
    /// <summary>
    /// A card with the intense card look (larger corner radius).
    /// </summary>
    public class IntenseCard : Card
    {
        public IntenseCard(Context context) : base(context) { }
        protected IntenseCard(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public IntenseCard(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public IntenseCard(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        /// <summary>
        /// Only stored and not read by this class. It is separate from BaseCard.HasOverlay, since
        /// IntenseCard derives from Card.
        /// </summary>
        public bool HasOverlay { get; set; }

        public override void ApplyStyle()
        {
            // Soft shadow height, side bar color and hard shadow color are not reassigned below,
            // so they keep the subtle card values.
            base.ApplyStyle();
            CornerRadius = CardStyles.IntenseCardStyle.CornerRadius;
            BorderWidth = CardStyles.IntenseCardStyle.BorderWidth;
            BorderColor = CardStyles.IntenseCardStyle.BorderColor;
            BackgroundColor = CardStyles.IntenseCardStyle.BackgroundColor;
            HasOverlay = CardStyles.IntenseCardStyle.HasOverlay;
            HardShadowHeight = CardStyles.IntenseCardStyle.HardShadowHeight;
            VerticalSideBarWidth = CardStyles.IntenseCardStyle.VerticalSideBarWidth;
        }
    }
}
