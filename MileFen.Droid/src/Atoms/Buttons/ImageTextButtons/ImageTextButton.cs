/*
 * Gives the image-and-text button its look by copying one fixed style,
 * ImageTextButtonStyles.ImageTextButtonStyle, into its colour, size, font and text size
 * properties. IsAlternative is not read, so there is only one look. The base class runs this
 * before SetColorForState, so the colours set here feed the background and text state lists.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using static MileFen.Core.Resources.Styles.Buttons.ImageTextButtonStyles;

namespace MileFen.Droid.Source.Atoms.Buttons.ImageTextButtons
{
    /// <summary>
    /// An Android class representing an image- and textbutton, based on a generic implementation found within MileFen.Droid.
    /// </summary>
    public class ImageTextButton : BaseImageTextButton
    {
        public ImageTextButton(Context context) : base(context) { }
        public ImageTextButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public ImageTextButton(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public ImageTextButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public override void ApplyStyle()
        {
            // The disabled colour is used for both the text and the icon tint.
            ColorIconAndText = ImageTextButtonStyle.ColorIconAndText;
            ColorIconAndTextDisabled = ImageTextButtonStyle.ColorIconAndtextDisabled;
            ColorBackgroundIdle = ImageTextButtonStyle.ColorBackground;
            ColorBackgroundPressed = ImageTextButtonStyle.ColorStatePressed;
            ColorBackgroundDisabled = ImageTextButtonStyle.ColorBackgroundDisabled;
            Width = ImageTextButtonStyle.Width;
            Height = ImageTextButtonStyle.Height;
            FontStyle = ImageTextButtonStyle.FontStyle;
            // TextSize on a TextView is set in sp, so it scales with the user's font size setting.
            TextSize = ImageTextButtonStyle.TextSize;
        }
    }
}
