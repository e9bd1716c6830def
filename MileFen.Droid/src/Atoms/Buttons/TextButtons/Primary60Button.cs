/*
 * Styles a text button from one of two static style classes, Primary60ButtonStyle or
 * Primary60AlternativeButtonStyle, picked by the inherited IsAlternative value. The constructors
 * do nothing but forward to BaseTextButton. ApplyStyle is the only place where behaviour lives: it
 * writes text size, font style and height through inherited properties, then passes a freshly
 * built background description and text color description to the base class. The two branches
 * assign exactly the same members, so the chosen style always replaces every value the other one
 * set.
 */
using System;
using Android.Content;
using Android.Util;

namespace MileFen.Droid.Source.Atoms.Buttons.TextButtons
{
    /// <summary>
    /// Holds no state of its own; everything it changes lives in BaseTextButton and is driven by
    /// ApplyStyle.
    /// </summary>
    public class Primary60Button : BaseTextButton
    {
        /// <summary>
        /// Plain code construction from a Context; nothing is styled here.
        /// </summary>
        public Primary60Button(Context context) : base(context)
        {
        }

        /// <summary>
        /// This is the handle-based constructor that Xamarin.Android calls when it creates a
        /// managed peer for an existing Java view, and it has to stay for that path to work.
        /// </summary>
        public Primary60Button(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        /// <summary>
        /// Called when the button is inflated from a layout file, with the XML attributes of that
        /// element.
        /// </summary>
        public Primary60Button(Context context, IAttributeSet attributes) : base(context, attributes)
        {
        }

        /// <summary>
        /// Forwards the default style attribute along with the XML attributes, leaving their
        /// handling to the base class.
        /// </summary>
        public Primary60Button(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
        }

        /// <summary>
        /// Chooses between two complete style sets and applies all of their values, so a later call
        /// with a different IsAlternative value fully replaces the earlier look rather than
        /// blending with it.
        /// </summary>
        public override void ApplyStyle()
        {
                // Only an exact match with false selects the default style; all other outcomes of
                // the comparison go to the else branch.
                if (IsAlternative == false)
                {
                    // inside, this func calls SetTextSize 
                    TextSize = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60ButtonStyle.TextSize;
                    // Font style and height come from Primary60ButtonStyle, the same class that
                    // supplied the text size, so size-related values never come from two different
                    // styles.
                    FontStyle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60ButtonStyle.FontStyle;
                    Height = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60ButtonStyle.Height;

                    // The background is described by a corner radius plus border thickness,
                    // background color and border color, each given separately for the idle,
                    // pressed and disabled states.
                    this.SetBackground(new Core.Definitions.Atoms.Buttons.TextButtonBackground
                    {
                        CornerRadius = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60ButtonStyle.CornerRadius,
                        BorderThicknessIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60ButtonStyle.BorderThicknessIdle,
                        BorderThicknessPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60ButtonStyle.BorderThicknessPressed,
                        BorderThicknessDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60ButtonStyle.BorderThicknessDisabled,
                        BackgroundColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60ButtonStyle.BackgroundColorIdle,
                        BackgroundColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60ButtonStyle.BackgroundColorPressed,
                        BackgroundColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60ButtonStyle.BackgroundColorDisabled,
                        BorderColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60ButtonStyle.BorderColorIdle,
                        BorderColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60ButtonStyle.BorderColorPressed,
                        BorderColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60ButtonStyle.BorderColorDisabled
                    });

                    // Text color is supplied as a separate value for each of the same three states
                    // used by the background.
                    this.SetTextColor(new Core.Definitions.Atoms.Buttons.TextButtonTextColor
                    {
                        TextColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60ButtonStyle.TextColorIdle,
                        TextColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60ButtonStyle.TextColorPressed,
                        TextColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60ButtonStyle.TextColorDisabled
                    });
                }
                else
                {
                    // inside, this func calls SetTextSize 
                    TextSize = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60AlternativeButtonStyle.TextSize;
                    // Same order of assignments as the default branch, now reading from
                    // Primary60AlternativeButtonStyle.
                    FontStyle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60AlternativeButtonStyle.FontStyle;
                    Height = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60AlternativeButtonStyle.Height;
 
                    // A new TextButtonBackground is created on each call; any field added to that
                    // type needs an assignment here as well as in the default branch.
                    this.SetBackground(new Core.Definitions.Atoms.Buttons.TextButtonBackground
                    {
                        CornerRadius = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60AlternativeButtonStyle.CornerRadius,
                        BorderThicknessIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60AlternativeButtonStyle.BorderThicknessIdle,
                        BorderThicknessPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60AlternativeButtonStyle.BorderThicknessPressed,
                        BorderThicknessDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60AlternativeButtonStyle.BorderThicknessDisabled,
                        BackgroundColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60AlternativeButtonStyle.BackgroundColorIdle,
                        BackgroundColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60AlternativeButtonStyle.BackgroundColorPressed,
                        BackgroundColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60AlternativeButtonStyle.BackgroundColorDisabled,
                        BorderColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60AlternativeButtonStyle.BorderColorIdle,
                        BorderColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60AlternativeButtonStyle.BorderColorPressed,
                        BorderColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60AlternativeButtonStyle.BorderColorDisabled
                    });

                    // Per-state text colors for the alternative look, built afresh on each call.
                    this.SetTextColor(new Core.Definitions.Atoms.Buttons.TextButtonTextColor
                    {
                        TextColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60AlternativeButtonStyle.TextColorIdle,
                        TextColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60AlternativeButtonStyle.TextColorPressed,
                        TextColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Primary60AlternativeButtonStyle.TextColorDisabled
                    });
                }

        }
    }
}
