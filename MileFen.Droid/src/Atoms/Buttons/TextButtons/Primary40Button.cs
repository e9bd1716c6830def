/*
 * Gives a text button its look from one of two fixed style sets, chosen by the IsAlternative flag
 * inherited from BaseTextButton. The four constructors only pass their arguments to the base
 * class, so all the behaviour here lies in ApplyStyle. ApplyStyle sets text size, font style and
 * height, then hands the base class a background object and a text color object. Each branch takes
 * every value from one class, either Primary40ButtonStyle or Primary40AlternativeButtonStyle, and
 * never mixes the two. Changing the look therefore means editing those style classes, not this
 * file.
 */
using System;
using Android.Content;
using Android.Util;

namespace MileFen.Droid.Source.Atoms.Buttons.TextButtons
{
    /// <summary>
    /// Adds no fields of its own, so it differs from the other BaseTextButton subclasses only in
    /// the style values that ApplyStyle reads.
    /// </summary>
    public class Primary40Button : BaseTextButton
    {
        /// <summary>
        /// Used when the button is built in code from a Context alone; the Context goes to the base
        /// class unchanged and no styling happens in this constructor.
        /// </summary>
        public Primary40Button(Context context) : base(context)
        {
        }

        /// <summary>
        /// The Xamarin.Android runtime uses this form when it wraps an existing Java object by its
        /// handle, so removing it can make that wrapping fail at run time.
        /// </summary>
        public Primary40Button(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        /// <summary>
        /// Android layout inflation calls this form for a button declared in XML and passes in the
        /// attributes written on that element.
        /// </summary>
        public Primary40Button(Context context, IAttributeSet attributes) : base(context, attributes)
        {
        }

        /// <summary>
        /// defStyle names the default style attribute that Android applies beneath the XML
        /// attributes; it is passed through unchanged.
        /// </summary>
        public Primary40Button(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
        }

        /// <summary>
        /// Both branches assign the same members, so each run overwrites the look left by an
        /// earlier run. Running it again after IsAlternative changes switches the button fully to
        /// the other style.
        /// </summary>
        public override void ApplyStyle()
        {
            // The default style is used only when this comparison with false is true; every other
            // case takes the alternative branch.
            if (IsAlternative == false)
            {
                // inside, this func calls SetTextSize 
                TextSize = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40ButtonStyle.TextSize;
                // Font style and height come from the same style class as the text size above, so
                // the three sizing values stay consistent with one another.
                FontStyle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40ButtonStyle.FontStyle;
                Height = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40ButtonStyle.Height;

                // A new background object is built on every call. It holds the corner radius and
                // three values each for border thickness, background color and border color, one
                // for each state: idle, pressed and disabled.
                this.SetBackground(new Core.Definitions.Atoms.Buttons.TextButtonBackground
                {
                    CornerRadius = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40ButtonStyle.CornerRadius,
                    BorderThicknessIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40ButtonStyle.BorderThicknessIdle,
                    BorderThicknessPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40ButtonStyle.BorderThicknessPressed,
                    BorderThicknessDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40ButtonStyle.BorderThicknessDisabled,
                    BackgroundColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40ButtonStyle.BackgroundColorIdle,
                    BackgroundColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40ButtonStyle.BackgroundColorPressed,
                    BackgroundColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40ButtonStyle.BackgroundColorDisabled,
                    BorderColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40ButtonStyle.BorderColorIdle,
                    BorderColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40ButtonStyle.BorderColorPressed,
                    BorderColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40ButtonStyle.BorderColorDisabled
                });

                // The text also gets one color for each state (idle, pressed and disabled),
                // alongside the per-state values of the background set above.
                this.SetTextColor(new Core.Definitions.Atoms.Buttons.TextButtonTextColor
                {
                    TextColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40ButtonStyle.TextColorIdle,
                    TextColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40ButtonStyle.TextColorPressed,
                    TextColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40ButtonStyle.TextColorDisabled
                });
            }
            else 
            {
                // inside, this func calls SetTextSize 
                TextSize = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40AlternativeButtonStyle.TextSize;
                // This branch matches the default branch field for field; only the source class,
                // Primary40AlternativeButtonStyle, differs.
                FontStyle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40AlternativeButtonStyle.FontStyle;
                Height = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40AlternativeButtonStyle.Height;

                // A field added to TextButtonBackground must be assigned in both branches, or it
                // keeps its default value in whichever branch leaves it out.
                this.SetBackground(new Core.Definitions.Atoms.Buttons.TextButtonBackground
                {
                    CornerRadius = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40AlternativeButtonStyle.CornerRadius,
                    BorderThicknessIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40AlternativeButtonStyle.BorderThicknessIdle,
                    BorderThicknessPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40AlternativeButtonStyle.BorderThicknessPressed,
                    BorderThicknessDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40AlternativeButtonStyle.BorderThicknessDisabled,
                    BackgroundColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40AlternativeButtonStyle.BackgroundColorIdle,
                    BackgroundColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40AlternativeButtonStyle.BackgroundColorPressed,
                    BackgroundColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40AlternativeButtonStyle.BackgroundColorDisabled,
                    BorderColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40AlternativeButtonStyle.BorderColorIdle,
                    BorderColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40AlternativeButtonStyle.BorderColorPressed,
                    BorderColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40AlternativeButtonStyle.BorderColorDisabled
                });

                // Alternative text colors, again one for each of the idle, pressed and disabled
                // states.
                this.SetTextColor(new Core.Definitions.Atoms.Buttons.TextButtonTextColor
                {
                    TextColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40AlternativeButtonStyle.TextColorIdle,
                    TextColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40AlternativeButtonStyle.TextColorPressed,
                    TextColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Primary40AlternativeButtonStyle.TextColorDisabled
                });
            }
        }
    }
}
