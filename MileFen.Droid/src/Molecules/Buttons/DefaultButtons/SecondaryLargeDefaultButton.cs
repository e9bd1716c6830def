/*
 * Gives an Android button its look from one of two fixed value sets, SecondaryLarge or its
 * alternative, both taken from DefaultButtonStyles. The constructors do nothing beyond handing
 * their arguments to BaseDefaultButton. All the styling happens in ApplyStyle, which runs the
 * inherited ApplyStyle and then lets the inherited IsAlternative flag choose a set. Every value of
 * that set goes to the inherited ApplyDefaultButtonStyle as padding, a DefaultButtonBackground, a
 * DefaultButtonTextColor and shadow values.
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
    /// Default button with the SecondaryLarge style (or its alternative style).
    /// </summary>
    public class SecondaryLargeDefaultButton : BaseDefaultButton
    {
        /// <summary>
        /// Builds the button in code from a context alone; no layout attributes are passed on.
        /// </summary>
        public SecondaryLargeDefaultButton(Context context) : base(context) { }
        /// <summary>
        /// Called by the Xamarin.Android runtime when it wraps an already existing Java object; the
        /// ownership value governs the JNI reference.
        /// </summary>
        protected SecondaryLargeDefaultButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        /// <summary>
        /// Used for inflation from an XML layout, so the attributes written there reach the base
        /// class.
        /// </summary>
        public SecondaryLargeDefaultButton(Context context, IAttributeSet attributes) : base(context, attributes) { }
        /// <summary>
        /// Works like the layout constructor, but also forwards defStyle unchanged to the base
        /// class as the default style.
        /// </summary>
        public SecondaryLargeDefaultButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        /// <summary>
        /// The set applied is chosen only by IsAlternative, as read at the moment this method runs.
        /// </summary>
        public override void ApplyStyle()
        {
            // The base setup comes before the style-specific call, so for anything both of them
            // set, the SecondaryLarge values below are set last.
            base.ApplyStyle();
            // False takes SecondaryLargeDefaultButtonStyle and true takes
            // SecondaryLargeDefaultButtonAlternativeStyle; with IsAlternative true, for example,
            // padding, colours, corner radius and shadow all come from the alternative set, none
            // from the normal one.
            if (!IsAlternative)
            {
                // Arguments run in this order: padding top, bottom, left and right; the
                // background, with corner radius plus border thickness, background colour and
                // border colour for the idle, pressed and disabled states; text colour for those
                // three states; shadow height for idle and pressed only; and a single shadow
                // colour.
                ApplyDefaultButtonStyle(
                    DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.PaddingTop, DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.PaddingBottom,
                    DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.PaddingLeft, DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.PaddingRight,
                    new DefaultButtonBackground
                    {
                        CornerRadius = DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.CornerRadius,
                        BorderThicknessIdle = DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.BorderThicknessIdle,
                        BorderThicknessPressed = DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.BorderThicknessPressed,
                        BorderThicknessDisabled = DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.BorderThicknessDisabled,
                        BackgroundColorIdle = DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.BackgroundColorIdle,
                        BackgroundColorPressed = DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.BackgroundColorPressed,
                        BackgroundColorDisabled = DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.BackgroundColorDisabled,
                        BorderColorIdle = DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.BorderColorIdle,
                        BorderColorPressed = DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.BorderColorPressed,
                        BorderColorDisabled = DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.BorderColorDisabled
                    },
                    new DefaultButtonTextColor
                    {
                        TextColorIdle = DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.TextColorIdle,
                        TextColorPressed = DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.TextColorPressed,
                        TextColorDisabled = DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.TextColorDisabled
                    },
                    DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.ShadowHeightIdle, DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.ShadowHeightPressed,
                    DefaultButtonStyles.SecondaryLargeDefaultButtonStyle.ShadowColor);
            }
            else
            {
                // Mirrors the normal branch argument for argument, reading the alternative set
                // instead; any value added to the style has to be passed in both calls to keep the
                // two looks equally complete.
                ApplyDefaultButtonStyle(
                    DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.PaddingTop, DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.PaddingBottom,
                    DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.PaddingLeft, DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.PaddingRight,
                    new DefaultButtonBackground
                    {
                        CornerRadius = DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.CornerRadius,
                        BorderThicknessIdle = DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.BorderThicknessIdle,
                        BorderThicknessPressed = DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.BorderThicknessPressed,
                        BorderThicknessDisabled = DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.BorderThicknessDisabled,
                        BackgroundColorIdle = DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.BackgroundColorIdle,
                        BackgroundColorPressed = DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.BackgroundColorPressed,
                        BackgroundColorDisabled = DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.BackgroundColorDisabled,
                        BorderColorIdle = DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.BorderColorIdle,
                        BorderColorPressed = DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.BorderColorPressed,
                        BorderColorDisabled = DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.BorderColorDisabled
                    },
                    new DefaultButtonTextColor
                    {
                        TextColorIdle = DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.TextColorIdle,
                        TextColorPressed = DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.TextColorPressed,
                        TextColorDisabled = DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.TextColorDisabled
                    },
                    DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.ShadowHeightIdle, DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.ShadowHeightPressed,
                    DefaultButtonStyles.SecondaryLargeDefaultButtonAlternativeStyle.ShadowColor);
            }
        }
    }
}
