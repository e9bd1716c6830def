/*
 * Applies the subtle card look to a Container. ApplyStyle, which the Container constructors call
 * before any child is built, copies the SubtleCardStyle values into two kinds of property: the
 * background properties, each of which redraws the background drawable, and shadow and side bar
 * values that are only stored.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Definitions.Molecules.Cards;
using MileFen.Core.Resources.Styles.Cards;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.Cards
{
    /// <summary>
    /// A container with the subtle card look: white, rounded, with a thin grey border. Shadows
    /// and the side bar are kept as values only.
    /// </summary>
    public class Card : Container, ICard
    {
        public Card(Context context) : base(context) { }
        protected Card(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public Card(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public Card(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public float SoftShadowHeight { get; set; }
        public float HardShadowHeight { get; set; }
        public float VerticalSideBarWidth { get; set; }
        public Color HardShadowColor { get; set; }
        public Color VerticalSideBarColor { get; set; }

        public override void ApplyStyle()
        {
            // The base call comes first so this style overwrites any base values. IntenseCard in
            // turn calls this method before overwriting some of them.
            base.ApplyStyle();
            CornerRadius = CardStyles.SubtleCardStyle.CornerRadius;
            BorderWidth = CardStyles.SubtleCardStyle.BorderWidth;
            BorderColor = CardStyles.SubtleCardStyle.BorderColor;
            BackgroundColor = CardStyles.SubtleCardStyle.BackgroundColor;
            // BaseCard.UpdateShadow turns this value into the view's elevation when HasShadow is
            // set.
            SoftShadowHeight = CardStyles.SubtleCardStyle.AndroidSoftShadowHeight;
            HardShadowHeight = CardStyles.SubtleCardStyle.HardShadowHeight;
            VerticalSideBarWidth = CardStyles.SubtleCardStyle.VerticalSideBarWidth;
            VerticalSideBarColor = CardStyles.SubtleCardStyle.VerticalSideBarColor;
            HardShadowColor = CardStyles.SubtleCardStyle.HardShadowColor;
        }
    }
}
