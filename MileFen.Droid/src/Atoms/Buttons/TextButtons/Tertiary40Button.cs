/*
 * Styles a text button by copying constants from one of two static style sets into its text size,
 * font style, height, background and text color. The IsAlternative flag, read inside ApplyStyle,
 * picks the regular or the alternative set. Each constructor simply forwards its arguments to
 * BaseTextButton.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Util;
using MileFen.Core.Definitions.Atoms.Buttons;
using static MileFen.Core.Resources.Styles.Buttons.TextButtonStyles;

namespace MileFen.Droid.Source.Atoms.Buttons.TextButtons
{
    /// <summary>
    /// Adds no fields of its own; its whole look comes from what ApplyStyle assigns.
    /// </summary>
    public class Tertiary40Button : BaseTextButton
    {
        public Tertiary40Button(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// This is the raw Java handle plus ownership constructor, the signature the
        /// Xamarin.Android runtime needs in order to wrap an instance that already exists on the
        /// Java side.
        /// </summary>
        public Tertiary40Button(IntPtr intpr, JniHandleOwnership handle)
            : base(intpr, handle)
        {
        }

        /// <summary>
        /// These attribute-set constructors follow the standard Android View signatures that layout
        /// inflation uses, and they pass everything through unchanged.
        /// </summary>
        public Tertiary40Button(Context context, IAttributeSet attributes)
            : base(context, attributes)
        {
        }

        public Tertiary40Button(Context context, IAttributeSet attributes, int defStyle)
            : base(context, attributes, defStyle)
        {
        }

        /// <summary>
        /// The flag is read once per call, so the button keeps the chosen set until ApplyStyle runs
        /// again. Both branches assign the same members in the same order and differ only in the
        /// style class they read. A new style value therefore has to be added to both.
        /// </summary>
        public override void ApplyStyle()
        {
            if (!IsAlternative)
            {
                TextSize = Tertiary40ButtonStyle.TextSize;
                FontStyle = Tertiary40ButtonStyle.FontStyle;
                Height = Tertiary40ButtonStyle.Height;

                // Border thickness, background color and border color are each given separately
                // for the idle, pressed and disabled states, while one corner radius serves all
                // three.
                SetBackground(new TextButtonBackground
                {
                    CornerRadius = Tertiary40ButtonStyle.CornerRadius,
                    BorderThicknessIdle = Tertiary40ButtonStyle.BorderThicknessIdle,
                    BorderThicknessPressed = Tertiary40ButtonStyle.BorderThicknessPressed,
                    BorderThicknessDisabled = Tertiary40ButtonStyle.BorderThicknessDisabled,
                    BackgroundColorIdle = Tertiary40ButtonStyle.BackgroundColorIdle,
                    BackgroundColorPressed = Tertiary40ButtonStyle.BackgroundColorPressed,
                    BackgroundColorDisabled = Tertiary40ButtonStyle.BackgroundColorDisabled,
                    BorderColorIdle = Tertiary40ButtonStyle.BorderColorIdle,
                    BorderColorPressed = Tertiary40ButtonStyle.BorderColorPressed,
                    BorderColorDisabled = Tertiary40ButtonStyle.BorderColorDisabled
                });

                // Text color varies by the same three states as the background.
                SetTextColor(new TextButtonTextColor
                {
                    TextColorIdle = Tertiary40ButtonStyle.TextColorIdle,
                    TextColorPressed = Tertiary40ButtonStyle.TextColorPressed,
                    TextColorDisabled = Tertiary40ButtonStyle.TextColorDisabled
                });
            }
            else
            {
                // Makes the same assignments as the regular branch, read from the alternative
                // style set.
                TextSize = Tertiary40AlternativeButtonStyle.TextSize;
                FontStyle = Tertiary40AlternativeButtonStyle.FontStyle;
                Height = Tertiary40AlternativeButtonStyle.Height;

                SetBackground(new TextButtonBackground
                {
                    CornerRadius = Tertiary40AlternativeButtonStyle.CornerRadius,
                    BorderThicknessIdle = Tertiary40AlternativeButtonStyle.BorderThicknessIdle,
                    BorderThicknessPressed = Tertiary40AlternativeButtonStyle.BorderThicknessPressed,
                    BorderThicknessDisabled = Tertiary40AlternativeButtonStyle.BorderThicknessDisabled,
                    BackgroundColorIdle = Tertiary40AlternativeButtonStyle.BackgroundColorIdle,
                    BackgroundColorPressed = Tertiary40AlternativeButtonStyle.BackgroundColorPressed,
                    BackgroundColorDisabled = Tertiary40AlternativeButtonStyle.BackgroundColorDisabled,
                    BorderColorIdle = Tertiary40AlternativeButtonStyle.BorderColorIdle,
                    BorderColorPressed = Tertiary40AlternativeButtonStyle.BorderColorPressed,
                    BorderColorDisabled = Tertiary40AlternativeButtonStyle.BorderColorDisabled
                });

                SetTextColor(new TextButtonTextColor
                {
                    TextColorIdle = Tertiary40AlternativeButtonStyle.TextColorIdle,
                    TextColorPressed = Tertiary40AlternativeButtonStyle.TextColorPressed,
                    TextColorDisabled = Tertiary40AlternativeButtonStyle.TextColorDisabled
                });
            }
        }
    }
}
