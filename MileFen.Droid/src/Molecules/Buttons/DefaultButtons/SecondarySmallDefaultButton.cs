/*
 * Styles an Android button with one of two fixed value sets from DefaultButtonStyles,
 * SecondarySmall or its alternative. Each constructor just forwards its arguments to
 * BaseDefaultButton. ApplyStyle calls the inherited ApplyStyle first and then reads the inherited
 * IsAlternative flag to pick a set. It passes every value of that set to the inherited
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
    /// Default button with the SecondarySmall style (or its alternative style).
    /// </summary>
    public class SecondarySmallDefaultButton : BaseDefaultButton
    {
        /// <summary>
        /// Creates the button in code with only a context; no layout attributes reach the base
        /// class.
        /// </summary>
        public SecondarySmallDefaultButton(Context context) : base(context) { }
        /// <summary>
        /// Used by the Xamarin.Android runtime to wrap a Java object that already exists, with the
        /// ownership value saying how the JNI reference is treated.
        /// </summary>
        protected SecondarySmallDefaultButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        /// <summary>
        /// Used when an XML layout inflates the button, so the attributes written in the layout are
        /// handed on.
        /// </summary>
        public SecondarySmallDefaultButton(Context context, IAttributeSet attributes) : base(context, attributes) { }
        /// <summary>
        /// Works like the layout constructor, with defStyle also passed unchanged to the base class
        /// as the default style.
        /// </summary>
        public SecondarySmallDefaultButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        /// <summary>
        /// Only IsAlternative, read when this method runs, decides which of the two sets is
        /// applied.
        /// </summary>
        public override void ApplyStyle()
        {
            // The base class setup runs before the call below, so wherever both set the same
            // thing, the SecondarySmall values are the last ones set.
            base.ApplyStyle();
            // False chooses SecondarySmallDefaultButtonStyle and true chooses
            // SecondarySmallDefaultButtonAlternativeStyle; a button with IsAlternative true gets
            // padding, colours, corners and shadow entirely from the alternative set, with nothing
            // mixed in from the normal set.
            if (!IsAlternative)
            {
                // Arguments come in this order: padding top, bottom, left and right; the
                // background, with corner radius plus border thickness, background colour and
                // border colour for the idle, pressed and disabled states; text colour for the
                // same states; shadow height for idle and pressed only; and one shadow colour.
                ApplyDefaultButtonStyle(
                    DefaultButtonStyles.SecondarySmallDefaultButtonStyle.PaddingTop, DefaultButtonStyles.SecondarySmallDefaultButtonStyle.PaddingBottom,
                    DefaultButtonStyles.SecondarySmallDefaultButtonStyle.PaddingLeft, DefaultButtonStyles.SecondarySmallDefaultButtonStyle.PaddingRight,
                    new DefaultButtonBackground
                    {
                        CornerRadius = DefaultButtonStyles.SecondarySmallDefaultButtonStyle.CornerRadius,
                        BorderThicknessIdle = DefaultButtonStyles.SecondarySmallDefaultButtonStyle.BorderThicknessIdle,
                        BorderThicknessPressed = DefaultButtonStyles.SecondarySmallDefaultButtonStyle.BorderThicknessPressed,
                        BorderThicknessDisabled = DefaultButtonStyles.SecondarySmallDefaultButtonStyle.BorderThicknessDisabled,
                        BackgroundColorIdle = DefaultButtonStyles.SecondarySmallDefaultButtonStyle.BackgroundColorIdle,
                        BackgroundColorPressed = DefaultButtonStyles.SecondarySmallDefaultButtonStyle.BackgroundColorPressed,
                        BackgroundColorDisabled = DefaultButtonStyles.SecondarySmallDefaultButtonStyle.BackgroundColorDisabled,
                        BorderColorIdle = DefaultButtonStyles.SecondarySmallDefaultButtonStyle.BorderColorIdle,
                        BorderColorPressed = DefaultButtonStyles.SecondarySmallDefaultButtonStyle.BorderColorPressed,
                        BorderColorDisabled = DefaultButtonStyles.SecondarySmallDefaultButtonStyle.BorderColorDisabled
                    },
                    new DefaultButtonTextColor
                    {
                        TextColorIdle = DefaultButtonStyles.SecondarySmallDefaultButtonStyle.TextColorIdle,
                        TextColorPressed = DefaultButtonStyles.SecondarySmallDefaultButtonStyle.TextColorPressed,
                        TextColorDisabled = DefaultButtonStyles.SecondarySmallDefaultButtonStyle.TextColorDisabled
                    },
                    DefaultButtonStyles.SecondarySmallDefaultButtonStyle.ShadowHeightIdle, DefaultButtonStyles.SecondarySmallDefaultButtonStyle.ShadowHeightPressed,
                    DefaultButtonStyles.SecondarySmallDefaultButtonStyle.ShadowColor);
            }
            else
            {
                // Takes the same arguments in the same order as the normal branch, only from the
                // alternative set; a value added to the style needs passing in both calls, or one
                // of the two looks goes without it.
                ApplyDefaultButtonStyle(
                    DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.PaddingTop, DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.PaddingBottom,
                    DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.PaddingLeft, DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.PaddingRight,
                    new DefaultButtonBackground
                    {
                        CornerRadius = DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.CornerRadius,
                        BorderThicknessIdle = DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.BorderThicknessIdle,
                        BorderThicknessPressed = DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.BorderThicknessPressed,
                        BorderThicknessDisabled = DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.BorderThicknessDisabled,
                        BackgroundColorIdle = DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.BackgroundColorIdle,
                        BackgroundColorPressed = DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.BackgroundColorPressed,
                        BackgroundColorDisabled = DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.BackgroundColorDisabled,
                        BorderColorIdle = DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.BorderColorIdle,
                        BorderColorPressed = DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.BorderColorPressed,
                        BorderColorDisabled = DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.BorderColorDisabled
                    },
                    new DefaultButtonTextColor
                    {
                        TextColorIdle = DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.TextColorIdle,
                        TextColorPressed = DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.TextColorPressed,
                        TextColorDisabled = DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.TextColorDisabled
                    },
                    DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.ShadowHeightIdle, DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.ShadowHeightPressed,
                    DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.ShadowColor);
            }
        }
    }
}
