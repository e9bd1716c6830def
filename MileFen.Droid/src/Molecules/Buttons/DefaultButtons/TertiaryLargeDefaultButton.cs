/*
 * Sets an Android button's look from one of two fixed value sets in DefaultButtonStyles,
 * TertiaryLarge or its alternative. The constructors only pass their arguments through to
 * BaseDefaultButton. ApplyStyle first runs the inherited ApplyStyle, then picks a set by the
 * inherited IsAlternative flag. It feeds all of that set's values to the inherited
 * ApplyDefaultButtonStyle as padding, a DefaultButtonBackground, a DefaultButtonTextColor and
 * shadow values.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Models.Molecules.Buttons;
using MileFen.Core.Resources.Styles.Buttons;

namespace MileFen.Droid.Source.Molecules.Buttons.DefaultButtons
{
    /// <summary>
    /// Default button with the TertiaryLarge style (or its alternative style).
    /// </summary>
    public class TertiaryLargeDefaultButton : BaseDefaultButton
    {
        /// <summary>
        /// Builds the button from code given a context only; no layout attributes are forwarded.
        /// </summary>
        public TertiaryLargeDefaultButton(Context context) : base(context) { }
        /// <summary>
        /// Called by the Xamarin.Android runtime to wrap an existing Java object; the ownership
        /// value decides how the JNI reference is handled.
        /// </summary>
        protected TertiaryLargeDefaultButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        /// <summary>
        /// Used when the button is inflated from an XML layout, so the layout's attributes reach
        /// the base class.
        /// </summary>
        public TertiaryLargeDefaultButton(Context context, IAttributeSet attributes) : base(context, attributes) { }
        /// <summary>
        /// Works like the layout constructor, and also passes defStyle unchanged to the base class
        /// as the default style.
        /// </summary>
        public TertiaryLargeDefaultButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        /// <summary>
        /// Which set is applied rests only on IsAlternative as read at the time this method runs.
        /// </summary>
        public override void ApplyStyle()
        {
            // The shared setup of the base class runs first; for anything it also sets, the
            // TertiaryLarge values passed below are the ones set last.
            base.ApplyStyle();
            // False selects TertiaryLargeDefaultButtonStyle and true selects
            // TertiaryLargeDefaultButtonAlternativeStyle; with IsAlternative true, for example,
            // padding, colours, corner radius and shadow all come from the alternative set.
            if (!IsAlternative)
            {
                // Arguments follow this order: padding top, bottom, left and right; the
                // background, with corner radius plus border thickness, background colour and
                // border colour for the idle, pressed and disabled states; text colour for the
                // same three states; shadow height for idle and pressed only; and one shadow
                // colour.
                ApplyDefaultButtonStyle(
                    DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.PaddingTop, DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.PaddingBottom,
                    DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.PaddingLeft, DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.PaddingRight,
                    new DefaultButtonBackground
                    {
                        CornerRadius = DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.CornerRadius,
                        BorderThicknessIdle = DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.BorderThicknessIdle,
                        BorderThicknessPressed = DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.BorderThicknessPressed,
                        BorderThicknessDisabled = DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.BorderThicknessDisabled,
                        BackgroundColorIdle = DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.BackgroundColorIdle,
                        BackgroundColorPressed = DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.BackgroundColorPressed,
                        BackgroundColorDisabled = DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.BackgroundColorDisabled,
                        BorderColorIdle = DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.BorderColorIdle,
                        BorderColorPressed = DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.BorderColorPressed,
                        BorderColorDisabled = DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.BorderColorDisabled
                    },
                    new DefaultButtonTextColor
                    {
                        TextColorIdle = DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.TextColorIdle,
                        TextColorPressed = DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.TextColorPressed,
                        TextColorDisabled = DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.TextColorDisabled
                    },
                    DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.ShadowHeightIdle, DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.ShadowHeightPressed,
                    DefaultButtonStyles.TertiaryLargeDefaultButtonStyle.ShadowColor);
            }
            else
            {
                // Has the same argument order and shape as the normal branch, drawn from the
                // alternative set; a new style value has to be passed in both calls so the two
                // looks stay equally complete.
                ApplyDefaultButtonStyle(
                    DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.PaddingTop, DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.PaddingBottom,
                    DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.PaddingLeft, DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.PaddingRight,
                    new DefaultButtonBackground
                    {
                        CornerRadius = DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.CornerRadius,
                        BorderThicknessIdle = DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.BorderThicknessIdle,
                        BorderThicknessPressed = DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.BorderThicknessPressed,
                        BorderThicknessDisabled = DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.BorderThicknessDisabled,
                        BackgroundColorIdle = DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.BackgroundColorIdle,
                        BackgroundColorPressed = DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.BackgroundColorPressed,
                        BackgroundColorDisabled = DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.BackgroundColorDisabled,
                        BorderColorIdle = DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.BorderColorIdle,
                        BorderColorPressed = DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.BorderColorPressed,
                        BorderColorDisabled = DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.BorderColorDisabled
                    },
                    new DefaultButtonTextColor
                    {
                        TextColorIdle = DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.TextColorIdle,
                        TextColorPressed = DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.TextColorPressed,
                        TextColorDisabled = DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.TextColorDisabled
                    },
                    DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.ShadowHeightIdle, DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.ShadowHeightPressed,
                    DefaultButtonStyles.TertiaryLargeDefaultButtonAlternativeStyle.ShadowColor);
            }
        }
    }
}
