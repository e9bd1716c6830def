/*
 * Styles an Android button from one of two fixed value sets, TertiarySmall or its alternative,
 * both read from DefaultButtonStyles. The constructors only forward their arguments to
 * BaseDefaultButton. ApplyStyle runs the inherited ApplyStyle first, then uses the inherited
 * IsAlternative flag to choose a set. It passes every value of that set to the inherited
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
    /// Default button with the TertiarySmall style (or its alternative style).
    /// </summary>
    public class TertiarySmallDefaultButton : BaseDefaultButton
    {
        /// <summary>
        /// Creates the button in code from a context alone; no layout attributes reach the base
        /// class.
        /// </summary>
        public TertiarySmallDefaultButton(Context context) : base(context) { }
        /// <summary>
        /// Used by the Xamarin.Android runtime to wrap a Java object that already exists; the
        /// ownership value says how the JNI reference is handled.
        /// </summary>
        protected TertiarySmallDefaultButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        /// <summary>
        /// Used when the button is inflated from an XML layout, so the attributes given there are
        /// passed on.
        /// </summary>
        public TertiarySmallDefaultButton(Context context, IAttributeSet attributes) : base(context, attributes) { }
        /// <summary>
        /// Works like the layout constructor, with defStyle also passed unchanged to the base class
        /// as the default style.
        /// </summary>
        public TertiarySmallDefaultButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        /// <summary>
        /// Only IsAlternative, as read when this method runs, decides which of the two sets is
        /// applied.
        /// </summary>
        public override void ApplyStyle()
        {
            // The base setup runs before the style-specific call, so where both set the same
            // thing, the TertiarySmall values below are set last.
            base.ApplyStyle();
            // False selects TertiarySmallDefaultButtonStyle and true selects
            // TertiarySmallDefaultButtonAlternativeStyle; a button with IsAlternative true takes
            // its padding, colours, corners and shadow wholly from the alternative set.
            if (!IsAlternative)
            {
                // Arguments go in this order: padding top, bottom, left and right; the background,
                // with corner radius plus border thickness, background colour and border colour
                // for the idle, pressed and disabled states; text colour for the same three
                // states; shadow height for idle and pressed only; and one shadow colour.
                ApplyDefaultButtonStyle(
                    DefaultButtonStyles.TertiarySmallDefaultButtonStyle.PaddingTop, DefaultButtonStyles.TertiarySmallDefaultButtonStyle.PaddingBottom,
                    DefaultButtonStyles.TertiarySmallDefaultButtonStyle.PaddingLeft, DefaultButtonStyles.TertiarySmallDefaultButtonStyle.PaddingRight,
                    new DefaultButtonBackground
                    {
                        CornerRadius = DefaultButtonStyles.TertiarySmallDefaultButtonStyle.CornerRadius,
                        BorderThicknessIdle = DefaultButtonStyles.TertiarySmallDefaultButtonStyle.BorderThicknessIdle,
                        BorderThicknessPressed = DefaultButtonStyles.TertiarySmallDefaultButtonStyle.BorderThicknessPressed,
                        BorderThicknessDisabled = DefaultButtonStyles.TertiarySmallDefaultButtonStyle.BorderThicknessDisabled,
                        BackgroundColorIdle = DefaultButtonStyles.TertiarySmallDefaultButtonStyle.BackgroundColorIdle,
                        BackgroundColorPressed = DefaultButtonStyles.TertiarySmallDefaultButtonStyle.BackgroundColorPressed,
                        BackgroundColorDisabled = DefaultButtonStyles.TertiarySmallDefaultButtonStyle.BackgroundColorDisabled,
                        BorderColorIdle = DefaultButtonStyles.TertiarySmallDefaultButtonStyle.BorderColorIdle,
                        BorderColorPressed = DefaultButtonStyles.TertiarySmallDefaultButtonStyle.BorderColorPressed,
                        BorderColorDisabled = DefaultButtonStyles.TertiarySmallDefaultButtonStyle.BorderColorDisabled
                    },
                    new DefaultButtonTextColor
                    {
                        TextColorIdle = DefaultButtonStyles.TertiarySmallDefaultButtonStyle.TextColorIdle,
                        TextColorPressed = DefaultButtonStyles.TertiarySmallDefaultButtonStyle.TextColorPressed,
                        TextColorDisabled = DefaultButtonStyles.TertiarySmallDefaultButtonStyle.TextColorDisabled
                    },
                    DefaultButtonStyles.TertiarySmallDefaultButtonStyle.ShadowHeightIdle, DefaultButtonStyles.TertiarySmallDefaultButtonStyle.ShadowHeightPressed,
                    DefaultButtonStyles.TertiarySmallDefaultButtonStyle.ShadowColor);
            }
            else
            {
                // Uses the same argument order and shape as the normal branch, read from the
                // alternative set instead; a value added to the style must be passed in both
                // calls, or the two looks drift apart.
                ApplyDefaultButtonStyle(
                    DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.PaddingTop, DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.PaddingBottom,
                    DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.PaddingLeft, DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.PaddingRight,
                    new DefaultButtonBackground
                    {
                        CornerRadius = DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.CornerRadius,
                        BorderThicknessIdle = DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.BorderThicknessIdle,
                        BorderThicknessPressed = DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.BorderThicknessPressed,
                        BorderThicknessDisabled = DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.BorderThicknessDisabled,
                        BackgroundColorIdle = DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.BackgroundColorIdle,
                        BackgroundColorPressed = DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.BackgroundColorPressed,
                        BackgroundColorDisabled = DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.BackgroundColorDisabled,
                        BorderColorIdle = DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.BorderColorIdle,
                        BorderColorPressed = DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.BorderColorPressed,
                        BorderColorDisabled = DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.BorderColorDisabled
                    },
                    new DefaultButtonTextColor
                    {
                        TextColorIdle = DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.TextColorIdle,
                        TextColorPressed = DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.TextColorPressed,
                        TextColorDisabled = DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.TextColorDisabled
                    },
                    DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.ShadowHeightIdle, DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.ShadowHeightPressed,
                    DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.ShadowColor);
            }
        }
    }
}
