/*
 * Applies one of two preset looks to a text button: Secondary40ButtonStyle when IsAlternative
 * compares equal to false, otherwise Secondary40AlternativeButtonStyle. The constructors hand all
 * their arguments to BaseTextButton and add nothing. ApplyStyle first sets text size, font style
 * and height, then passes a new background object and a new text color object to the base class.
 * Because each branch reads all of its values from a single style class, the resulting look is
 * always one preset or the other, never a mix of the two.
 */
using System;
using Android.Content;
using Android.Util;

namespace MileFen.Droid.Source.Atoms.Buttons.TextButtons
{
    /// <summary>
    /// Declares no members beyond the constructors and ApplyStyle; its whole appearance is taken
    /// from the style classes.
    /// </summary>
    public class Secondary40Button : BaseTextButton
    {
        /// <summary>
        /// Code-only construction; the Context is handed to the base class and no style is applied
        /// here.
        /// </summary>
        public Secondary40Button(Context context) : base(context)
        {
        }

        /// <summary>
        /// Kept so that the Xamarin.Android runtime can build a managed wrapper around an existing
        /// Java object from its JNI handle.
        /// </summary>
        public Secondary40Button(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        /// <summary>
        /// Used by layout inflation for XML-declared buttons; the attribute set carries the
        /// element's XML attributes.
        /// </summary>
        public Secondary40Button(Context context, IAttributeSet attributes) : base(context, attributes)
        {
        }

        /// <summary>
        /// Same as the two-argument form, with an added default style attribute that is passed
        /// through untouched.
        /// </summary>
        public Secondary40Button(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
        }

        /// <summary>
        /// Every call reassigns all of the styled members from the selected style class, so calling
        /// it again after IsAlternative changes fully swaps the appearance.
        /// </summary>
        public override void ApplyStyle()
        {
            // The default look needs the comparison with false to hold; in any other case the
            // alternative look is applied.
            if (IsAlternative == false)
            {
                // inside, this func calls SetTextSize 
                TextSize = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40ButtonStyle.TextSize;
                // Font style and height are read from the same class as the text size, keeping the
                // size-related values together.
                FontStyle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40ButtonStyle.FontStyle;
                Height = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40ButtonStyle.Height;

                // Builds a new background object on every call, with a corner radius and separate
                // idle, pressed and disabled values for border thickness, background color and
                // border color.
                this.SetBackground(new Core.Definitions.Atoms.Buttons.TextButtonBackground
                {
                    CornerRadius = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40ButtonStyle.CornerRadius,
                    BorderThicknessIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40ButtonStyle.BorderThicknessIdle,
                    BorderThicknessPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40ButtonStyle.BorderThicknessPressed,
                    BorderThicknessDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40ButtonStyle.BorderThicknessDisabled,
                    BackgroundColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40ButtonStyle.BackgroundColorIdle,
                    BackgroundColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40ButtonStyle.BackgroundColorPressed,
                    BackgroundColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40ButtonStyle.BackgroundColorDisabled,
                    BorderColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40ButtonStyle.BorderColorIdle,
                    BorderColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40ButtonStyle.BorderColorPressed,
                    BorderColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40ButtonStyle.BorderColorDisabled
                });

                // Text color is also given per state, with an idle, pressed and disabled color.
                this.SetTextColor(new Core.Definitions.Atoms.Buttons.TextButtonTextColor
                {
                    TextColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40ButtonStyle.TextColorIdle,
                    TextColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40ButtonStyle.TextColorPressed,
                    TextColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40ButtonStyle.TextColorDisabled
                });
            }
            else
            {
                // inside, this func calls SetTextSize 
                TextSize = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40AlternativeButtonStyle.TextSize;
                // The alternative branch repeats the default branch's assignments in the same
                // order, taking each value from Secondary40AlternativeButtonStyle instead.
                FontStyle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40AlternativeButtonStyle.FontStyle;
                Height = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40AlternativeButtonStyle.Height;

                // Fields of TextButtonBackground that are not assigned here keep their default
                // values, so a new field must be added to both branches.
                this.SetBackground(new Core.Definitions.Atoms.Buttons.TextButtonBackground
                {
                    CornerRadius = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40AlternativeButtonStyle.CornerRadius,
                    BorderThicknessIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40AlternativeButtonStyle.BorderThicknessIdle,
                    BorderThicknessPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40AlternativeButtonStyle.BorderThicknessPressed,
                    BorderThicknessDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40AlternativeButtonStyle.BorderThicknessDisabled,
                    BackgroundColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40AlternativeButtonStyle.BackgroundColorIdle,
                    BackgroundColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40AlternativeButtonStyle.BackgroundColorPressed,
                    BackgroundColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40AlternativeButtonStyle.BackgroundColorDisabled,
                    BorderColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40AlternativeButtonStyle.BorderColorIdle,
                    BorderColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40AlternativeButtonStyle.BorderColorPressed,
                    BorderColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40AlternativeButtonStyle.BorderColorDisabled
                });

                // Per-state text colors for the alternative look.
                this.SetTextColor(new Core.Definitions.Atoms.Buttons.TextButtonTextColor
                {
                    TextColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40AlternativeButtonStyle.TextColorIdle,
                    TextColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40AlternativeButtonStyle.TextColorPressed,
                    TextColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary40AlternativeButtonStyle.TextColorDisabled
                });
            }
        }
    }
}
