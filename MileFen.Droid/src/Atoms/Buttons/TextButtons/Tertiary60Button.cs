/*
 * Sets a text button's appearance from either Tertiary60ButtonStyle or
 * Tertiary60AlternativeButtonStyle, depending on the inherited IsAlternative value. The
 * constructors only forward to BaseTextButton. ApplyStyle writes text size, font style and height
 * through inherited properties, then gives the base class one newly built background object and
 * one text color object. Each branch draws every value from one style class, so the button shows
 * one complete preset at a time, and a change to either look belongs in its style class rather
 * than here.
 */
using System;
using Android.Content;
using Android.Util;

namespace MileFen.Droid.Source.Atoms.Buttons.TextButtons
{
    /// <summary>
    /// Contributes no fields; everything it alters belongs to BaseTextButton.
    /// </summary>
    public class Tertiary60Button : BaseTextButton
    {
        /// <summary>
        /// Creates the button from code with just a Context; styling is left to ApplyStyle.
        /// </summary>
        public Tertiary60Button(Context context) : base(context)
        {
        }

        /// <summary>
        /// Used by the Xamarin.Android runtime to wrap an existing Java instance by its handle, so
        /// it must remain even though nothing here calls it.
        /// </summary>
        public Tertiary60Button(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        /// <summary>
        /// Invoked by layout inflation for a button written in XML, carrying that element's
        /// attributes.
        /// </summary>
        public Tertiary60Button(Context context, IAttributeSet attributes) : base(context, attributes)
        {
        }

        /// <summary>
        /// Adds the default style attribute to the inflation arguments and hands all three to the
        /// base class.
        /// </summary>
        public Tertiary60Button(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
        }

        /// <summary>
        /// Both branches assign an identical set of members, so whichever style runs last fully
        /// defines the look, and a repeat call after IsAlternative changes swaps it completely.
        /// </summary>
        public override void ApplyStyle()
        {
                // The default style applies only when the comparison with false is true; the
                // alternative covers every other case.
                if (IsAlternative == false)
                {
                    // inside, this func calls SetTextSize 
                    TextSize = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60ButtonStyle.TextSize;
                    // Font style, like the text size, comes from Tertiary60ButtonStyle, so the
                    // text settings share one source.
                    FontStyle = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60ButtonStyle.FontStyle;

                    // Height is also read from the default style class, completing the sizing
                    // values before any colors are set.
                    Height = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60ButtonStyle.Height;

                    // Each call creates a new background object with a corner radius and separate
                    // idle, pressed and disabled values for border thickness, background color and
                    // border color.
                    this.SetBackground(new Core.Definitions.Atoms.Buttons.TextButtonBackground
                    {
                        CornerRadius = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60ButtonStyle.CornerRadius,
                        BorderThicknessIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60ButtonStyle.BorderThicknessIdle,
                        BorderThicknessPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60ButtonStyle.BorderThicknessPressed,
                        BorderThicknessDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60ButtonStyle.BorderThicknessDisabled,
                        BackgroundColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60ButtonStyle.BackgroundColorIdle,
                        BackgroundColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60ButtonStyle.BackgroundColorPressed,
                        BackgroundColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60ButtonStyle.BackgroundColorDisabled,
                        BorderColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60ButtonStyle.BorderColorIdle,
                        BorderColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60ButtonStyle.BorderColorPressed,
                        BorderColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60ButtonStyle.BorderColorDisabled
                    });

                    // The text gets its own color for each of the idle, pressed and disabled
                    // states.
                    this.SetTextColor(new Core.Definitions.Atoms.Buttons.TextButtonTextColor
                    {
                        TextColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60ButtonStyle.TextColorIdle,
                        TextColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60ButtonStyle.TextColorPressed,
                        TextColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60ButtonStyle.TextColorDisabled
                    });
                }
                else
                {
                    // inside, this func calls SetTextSize 
                    TextSize = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60AlternativeButtonStyle.TextSize;
                    // Same assignments in the same order as the default branch, with
                    // Tertiary60AlternativeButtonStyle as the only source.
                    FontStyle = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60AlternativeButtonStyle.FontStyle;
                    Height = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60AlternativeButtonStyle.Height;

                    // Any field of TextButtonBackground left out here keeps its default value, so
                    // both branches have to be updated together when that type gains a field.
                    this.SetBackground(new Core.Definitions.Atoms.Buttons.TextButtonBackground
                    {
                        CornerRadius = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60AlternativeButtonStyle.CornerRadius,
                        BorderThicknessIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60AlternativeButtonStyle.BorderThicknessIdle,
                        BorderThicknessPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60AlternativeButtonStyle.BorderThicknessPressed,
                        BorderThicknessDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60AlternativeButtonStyle.BorderThicknessDisabled,
                        BackgroundColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60AlternativeButtonStyle.BackgroundColorIdle,
                        BackgroundColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60AlternativeButtonStyle.BackgroundColorPressed,
                        BackgroundColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60AlternativeButtonStyle.BackgroundColorDisabled,
                        BorderColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60AlternativeButtonStyle.BorderColorIdle,
                        BorderColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60AlternativeButtonStyle.BorderColorPressed,
                        BorderColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60AlternativeButtonStyle.BorderColorDisabled
                    });

                    // Alternative text colors for the idle, pressed and disabled states, built
                    // fresh on every call.
                    this.SetTextColor(new Core.Definitions.Atoms.Buttons.TextButtonTextColor
                    {
                        TextColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60AlternativeButtonStyle.TextColorIdle,
                        TextColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60AlternativeButtonStyle.TextColorPressed,
                        TextColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Tertiary60AlternativeButtonStyle.TextColorDisabled
                    });
                }
        }
    }
}
