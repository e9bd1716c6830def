/*
 * Styles an Android button from one of two fixed value sets, PrimarySmall or its alternative, both
 * read from DefaultButtonStyles. The constructors only pass their arguments to BaseDefaultButton.
 * ApplyStyle runs the inherited ApplyStyle first, then uses the inherited IsAlternative flag to
 * pick a set. It hands all of that set's values to the inherited ApplyDefaultButtonStyle as
 * padding, a DefaultButtonBackground, a DefaultButtonTextColor and shadow values.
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
    /// Default button with the PrimarySmall style (or its alternative style).
    /// </summary>
    public class PrimarySmallDefaultButton : BaseDefaultButton
    {
        /// <summary>
        /// Creates the button from code with a context only; no layout attributes reach the base
        /// class.
        /// </summary>
        public PrimarySmallDefaultButton(Context context) : base(context) { }
        /// <summary>
        /// Called by the Xamarin.Android runtime to wrap a Java object that already exists; the
        /// ownership value says how the JNI reference is handled.
        /// </summary>
        protected PrimarySmallDefaultButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        /// <summary>
        /// Used when the button is inflated from an XML layout, so that the layout's attributes are
        /// passed on.
        /// </summary>
        public PrimarySmallDefaultButton(Context context, IAttributeSet attributes) : base(context, attributes) { }
        /// <summary>
        /// Works like the layout constructor, with defStyle passed unchanged to the base class as
        /// the default style.
        /// </summary>
        public PrimarySmallDefaultButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        /// <summary>
        /// Which of the two sets is applied depends only on IsAlternative as it reads when this
        /// method runs.
        /// </summary>
        public override void ApplyStyle()
        {
            // The shared setup of the base class runs first; where it and the call below set the
            // same thing, the values below are the ones set last.
            base.ApplyStyle();
            // False selects PrimarySmallDefaultButtonStyle and true selects
            // PrimarySmallDefaultButtonAlternativeStyle; a button with IsAlternative true takes
            // its padding, colours, corners and shadow all from the alternative set.
            if (!IsAlternative)
            {
                // Arguments go in this order: padding top, bottom, left and right; the background,
                // with corner radius plus border thickness, background colour and border colour
                // for the idle, pressed and disabled states; text colour for the same three
                // states; shadow height for idle and pressed only; and one shadow colour.
                ApplyDefaultButtonStyle(
                    DefaultButtonStyles.PrimarySmallDefaultButtonStyle.PaddingTop, DefaultButtonStyles.PrimarySmallDefaultButtonStyle.PaddingBottom,
                    DefaultButtonStyles.PrimarySmallDefaultButtonStyle.PaddingLeft, DefaultButtonStyles.PrimarySmallDefaultButtonStyle.PaddingRight,
                    new DefaultButtonBackground
                    {
                        CornerRadius = DefaultButtonStyles.PrimarySmallDefaultButtonStyle.CornerRadius,
                        BorderThicknessIdle = DefaultButtonStyles.PrimarySmallDefaultButtonStyle.BorderThicknessIdle,
                        BorderThicknessPressed = DefaultButtonStyles.PrimarySmallDefaultButtonStyle.BorderThicknessPressed,
                        BorderThicknessDisabled = DefaultButtonStyles.PrimarySmallDefaultButtonStyle.BorderThicknessDisabled,
                        BackgroundColorIdle = DefaultButtonStyles.PrimarySmallDefaultButtonStyle.BackgroundColorIdle,
                        BackgroundColorPressed = DefaultButtonStyles.PrimarySmallDefaultButtonStyle.BackgroundColorPressed,
                        BackgroundColorDisabled = DefaultButtonStyles.PrimarySmallDefaultButtonStyle.BackgroundColorDisabled,
                        BorderColorIdle = DefaultButtonStyles.PrimarySmallDefaultButtonStyle.BorderColorIdle,
                        BorderColorPressed = DefaultButtonStyles.PrimarySmallDefaultButtonStyle.BorderColorPressed,
                        BorderColorDisabled = DefaultButtonStyles.PrimarySmallDefaultButtonStyle.BorderColorDisabled
                    },
                    new DefaultButtonTextColor
                    {
                        TextColorIdle = DefaultButtonStyles.PrimarySmallDefaultButtonStyle.TextColorIdle,
                        TextColorPressed = DefaultButtonStyles.PrimarySmallDefaultButtonStyle.TextColorPressed,
                        TextColorDisabled = DefaultButtonStyles.PrimarySmallDefaultButtonStyle.TextColorDisabled
                    },
                    DefaultButtonStyles.PrimarySmallDefaultButtonStyle.ShadowHeightIdle, DefaultButtonStyles.PrimarySmallDefaultButtonStyle.ShadowHeightPressed,
                    DefaultButtonStyles.PrimarySmallDefaultButtonStyle.ShadowColor);
            }
            else
            {
                // Takes the same argument order and shape as the normal branch, read from the
                // alternative set instead; a value added to the style must be passed in both
                // calls, or the two looks drift apart.
                ApplyDefaultButtonStyle(
                    DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.PaddingTop, DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.PaddingBottom,
                    DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.PaddingLeft, DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.PaddingRight,
                    new DefaultButtonBackground
                    {
                        CornerRadius = DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.CornerRadius,
                        BorderThicknessIdle = DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.BorderThicknessIdle,
                        BorderThicknessPressed = DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.BorderThicknessPressed,
                        BorderThicknessDisabled = DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.BorderThicknessDisabled,
                        BackgroundColorIdle = DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.BackgroundColorIdle,
                        BackgroundColorPressed = DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.BackgroundColorPressed,
                        BackgroundColorDisabled = DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.BackgroundColorDisabled,
                        BorderColorIdle = DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.BorderColorIdle,
                        BorderColorPressed = DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.BorderColorPressed,
                        BorderColorDisabled = DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.BorderColorDisabled
                    },
                    new DefaultButtonTextColor
                    {
                        TextColorIdle = DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.TextColorIdle,
                        TextColorPressed = DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.TextColorPressed,
                        TextColorDisabled = DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.TextColorDisabled
                    },
                    DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.ShadowHeightIdle, DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.ShadowHeightPressed,
                    DefaultButtonStyles.PrimarySmallDefaultButtonAlternativeStyle.ShadowColor);
            }
        }
    }
}
