/*
 * Gives a text button its appearance by copying values from one of two static style classes,
 * Secondary60ButtonStyle or Secondary60AlternativeButtonStyle. The choice rests on the inherited
 * IsAlternative member. All four constructors forward straight to BaseTextButton, so ApplyStyle is
 * the only code with an effect. It assigns text size, font style and height, then passes a
 * background description and a text color description to the base class. Both branches set exactly
 * the same members, which makes the result depend only on which branch runs.
 */
using System;
using Android.Content;
using Android.Util;

namespace MileFen.Droid.Source.Atoms.Buttons.TextButtons
{
    /// <summary>
    /// Has no fields; the base class holds every property this class changes.
    /// </summary>
    public class Secondary60Button : BaseTextButton
    {
        /// <summary>
        /// Constructs the button in code from a Context, without applying any style.
        /// </summary>
        public Secondary60Button(Context context) : base(context)
        {
        }

        /// <summary>
        /// The Xamarin.Android runtime needs this handle constructor to create a managed object for
        /// a Java view that already exists.
        /// </summary>
        public Secondary60Button(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        /// <summary>
        /// Reached through layout inflation, with the attributes of the XML element that declares
        /// the button.
        /// </summary>
        public Secondary60Button(Context context, IAttributeSet attributes) : base(context, attributes)
        {
        }

        /// <summary>
        /// Passes a default style attribute through together with the XML attributes.
        /// </summary>
        public Secondary60Button(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
        }

        /// <summary>
        /// Rewrites all styled members on each call, so the outcome depends only on IsAlternative
        /// at the time of the call and not on any earlier call.
        /// </summary>
        public override void ApplyStyle()
        {
                // Only a comparison that yields true selects the default style; every other result
                // uses the alternative one.
                if (IsAlternative == false)
                {
                    // Text size is assigned first, through the inherited TextSize property, and is
                    // taken from the same class as every other value in this branch.
                    TextSize = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60ButtonStyle.TextSize;
                    // Font style and height follow from Secondary60ButtonStyle, so the sizing
                    // values stay from a single source.
                    FontStyle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60ButtonStyle.FontStyle;
                    Height = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60ButtonStyle.Height;
    
                    // A new background object holds the corner radius plus border thickness,
                    // background color and border color for each of the idle, pressed and disabled
                    // states.
                    this.SetBackground(new Core.Definitions.Atoms.Buttons.TextButtonBackground
                    {
                        CornerRadius = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60ButtonStyle.CornerRadius,
                        BorderThicknessIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60ButtonStyle.BorderThicknessIdle,
                        BorderThicknessPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60ButtonStyle.BorderThicknessPressed,
                        BorderThicknessDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60ButtonStyle.BorderThicknessDisabled,
                        BackgroundColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60ButtonStyle.BackgroundColorIdle,
                        BackgroundColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60ButtonStyle.BackgroundColorPressed,
                        BackgroundColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60ButtonStyle.BackgroundColorDisabled,
                        BorderColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60ButtonStyle.BorderColorIdle,
                        BorderColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60ButtonStyle.BorderColorPressed,
                        BorderColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60ButtonStyle.BorderColorDisabled
                    });

                    // One text color for each of the same three states.
                    this.SetTextColor(new Core.Definitions.Atoms.Buttons.TextButtonTextColor
                    {
                        TextColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60ButtonStyle.TextColorIdle,
                        TextColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60ButtonStyle.TextColorPressed,
                        TextColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60ButtonStyle.TextColorDisabled
                    });
                }
                else
                {
                    // This branch does the same assignments as the default branch, in the same
                    // order, reading from Secondary60AlternativeButtonStyle.
                    TextSize = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60AlternativeButtonStyle.TextSize;
                    FontStyle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60AlternativeButtonStyle.FontStyle;
                    Height = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60AlternativeButtonStyle.Height;

                    // A field added to TextButtonBackground must be set here too, or the
                    // alternative look leaves it at its default value.
                    this.SetBackground(new Core.Definitions.Atoms.Buttons.TextButtonBackground
                    {
                        CornerRadius = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60AlternativeButtonStyle.CornerRadius,
                        BorderThicknessIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60AlternativeButtonStyle.BorderThicknessIdle,
                        BorderThicknessPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60AlternativeButtonStyle.BorderThicknessPressed,
                        BorderThicknessDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60AlternativeButtonStyle.BorderThicknessDisabled,
                        BackgroundColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60AlternativeButtonStyle.BackgroundColorIdle,
                        BackgroundColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60AlternativeButtonStyle.BackgroundColorPressed,
                        BackgroundColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60AlternativeButtonStyle.BackgroundColorDisabled,
                        BorderColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60AlternativeButtonStyle.BorderColorIdle,
                        BorderColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60AlternativeButtonStyle.BorderColorPressed,
                        BorderColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60AlternativeButtonStyle.BorderColorDisabled
                    });

                    // Per-state text colors for the alternative look, created anew on each call.
                    this.SetTextColor(new Core.Definitions.Atoms.Buttons.TextButtonTextColor
                    {
                        TextColorIdle = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60AlternativeButtonStyle.TextColorIdle,
                        TextColorPressed = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60AlternativeButtonStyle.TextColorPressed,
                        TextColorDisabled = Core.Resources.Styles.Buttons.TextButtonStyles.Secondary60AlternativeButtonStyle.TextColorDisabled
                    });
                }
        }
    }
}
