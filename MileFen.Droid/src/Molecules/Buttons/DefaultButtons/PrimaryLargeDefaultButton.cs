/*
 * Fills the base button with either the primary-large style or its alternative style, chosen by
 * IsAlternative. Each ApplyStyle call reads the chosen table and passes its paddings, a newly
 * built background object, a newly built text-colour object, and the shadow heights and colour to
 * ApplyDefaultButtonStyle. Both objects are new on every call, so the base rebuilds the background
 * drawable and rewires the text-colour subscription each time. Setting IsAlternative to a
 * different value calls ApplyStyle again, which is how the button switches between the two looks.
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
    /// Default button with the PrimaryLarge style (or its alternative style).
    /// </summary>
    public class PrimaryLargeDefaultButton : BaseDefaultButton
    {
        public PrimaryLargeDefaultButton(Context context) : base(context) { }
        protected PrimaryLargeDefaultButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public PrimaryLargeDefaultButton(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public PrimaryLargeDefaultButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public override void ApplyStyle()
        {
            // The base style runs first, so the values applied below replace anything it set.
            base.ApplyStyle();
            // IsAlternative false selects the primary-large table and true selects the alternative
            // table. For example, changing IsAlternative from false to true makes the setter call
            // this method, the else branch runs, and paddings, background, text colours and shadow
            // values are all replaced. Setting true again returns early in the setter, so nothing
            // is rebuilt.
            if (!IsAlternative)
            {
                // Arguments go in the order ApplyDefaultButtonStyle expects: top, bottom, left and
                // right padding, then background, text colours, idle and pressed shadow height,
                // and shadow colour. Fresh objects mean the text-colour setter unhooks the
                // previous object and hooks this one.
                ApplyDefaultButtonStyle(
                    DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.PaddingTop, DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.PaddingBottom,
                    DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.PaddingLeft, DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.PaddingRight,
                    new DefaultButtonBackground
                    {
                        CornerRadius = DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.CornerRadius,
                        BorderThicknessIdle = DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.BorderThicknessIdle,
                        BorderThicknessPressed = DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.BorderThicknessPressed,
                        BorderThicknessDisabled = DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.BorderThicknessDisabled,
                        BackgroundColorIdle = DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.BackgroundColorIdle,
                        BackgroundColorPressed = DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.BackgroundColorPressed,
                        BackgroundColorDisabled = DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.BackgroundColorDisabled,
                        BorderColorIdle = DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.BorderColorIdle,
                        BorderColorPressed = DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.BorderColorPressed,
                        BorderColorDisabled = DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.BorderColorDisabled
                    },
                    new DefaultButtonTextColor
                    {
                        TextColorIdle = DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.TextColorIdle,
                        TextColorPressed = DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.TextColorPressed,
                        TextColorDisabled = DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.TextColorDisabled
                    },
                    DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.ShadowHeightIdle, DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.ShadowHeightPressed,
                    DefaultButtonStyles.PrimaryLargeDefaultButtonStyle.ShadowColor);
            }
            else
            {
                // Same argument order as the normal branch, drawn entirely from the alternative
                // table. The disabled shadow height is still taken from the base style inside
                // ApplyDefaultButtonStyle.
                ApplyDefaultButtonStyle(
                    DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.PaddingTop, DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.PaddingBottom,
                    DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.PaddingLeft, DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.PaddingRight,
                    new DefaultButtonBackground
                    {
                        CornerRadius = DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.CornerRadius,
                        BorderThicknessIdle = DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.BorderThicknessIdle,
                        BorderThicknessPressed = DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.BorderThicknessPressed,
                        BorderThicknessDisabled = DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.BorderThicknessDisabled,
                        BackgroundColorIdle = DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.BackgroundColorIdle,
                        BackgroundColorPressed = DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.BackgroundColorPressed,
                        BackgroundColorDisabled = DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.BackgroundColorDisabled,
                        BorderColorIdle = DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.BorderColorIdle,
                        BorderColorPressed = DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.BorderColorPressed,
                        BorderColorDisabled = DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.BorderColorDisabled
                    },
                    new DefaultButtonTextColor
                    {
                        TextColorIdle = DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.TextColorIdle,
                        TextColorPressed = DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.TextColorPressed,
                        TextColorDisabled = DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.TextColorDisabled
                    },
                    DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.ShadowHeightIdle, DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.ShadowHeightPressed,
                    DefaultButtonStyles.PrimaryLargeDefaultButtonAlternativeStyle.ShadowColor);
            }
        }
    }
}
