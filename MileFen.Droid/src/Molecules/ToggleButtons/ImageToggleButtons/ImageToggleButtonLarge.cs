/*
 * Sets an image toggle button's size, image padding and four image tints from one of two shared
 * large style definitions, chosen by IsAlternative. The constructors only pass through to
 * BaseImageToggleButton, so when ApplyStyle is called and how the values are drawn are both
 * decided there. ApplyStyle itself only assigns values and decides nothing beyond the style
 * choice. The constructor taking an IntPtr and a JniHandleOwnership is the one the Android binding
 * calls when it wraps an existing Java view.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Resources.Styles.ToggleButtons;

namespace MileFen.Droid.Source.Molecules.ToggleButtons.ImageToggleButtons
{
    /// <summary>
    /// Image toggle button with the large style (or its alternative style).
    /// </summary>
    public class ImageToggleButtonLarge : BaseImageToggleButton
    {
        public ImageToggleButtonLarge(Context context) : base(context) { }
        protected ImageToggleButtonLarge(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public ImageToggleButtonLarge(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public ImageToggleButtonLarge(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public override void ApplyStyle()
        {
            // The branch picks the style for this call only, so a later change to IsAlternative
            // shows only once ApplyStyle runs again.
            if (!IsAlternative)
            {
                Width = ImageToggleButtonStyles.ImageToggleButtonLargeStyle.Width;
                Height = ImageToggleButtonStyles.ImageToggleButtonLargeStyle.Height;
                PaddingImage = ImageToggleButtonStyles.ImageToggleButtonLargeStyle.PaddingImage;
                ImageTintIdleUnchecked = ImageToggleButtonStyles.ImageToggleButtonLargeStyle.ImageTintIdle;
                // The checked-idle tint takes the style's pressed tint, so a checked button at
                // rest has the same image colour as one being held down.
                ImageTintIdleChecked = ImageToggleButtonStyles.ImageToggleButtonLargeStyle.ImageTintPressed;
                ImageTintPressed = ImageToggleButtonStyles.ImageToggleButtonLargeStyle.ImageTintPressed;
                ImageTintDisabled = ImageToggleButtonStyles.ImageToggleButtonLargeStyle.ImageTintDisabled;
            }
            else
            {
                Width = ImageToggleButtonStyles.ImageToggleButtonLargeAlternativeStyle.Width;
                Height = ImageToggleButtonStyles.ImageToggleButtonLargeAlternativeStyle.Height;
                PaddingImage = ImageToggleButtonStyles.ImageToggleButtonLargeAlternativeStyle.PaddingImage;
                ImageTintIdleUnchecked = ImageToggleButtonStyles.ImageToggleButtonLargeAlternativeStyle.ImageTintIdle;
                ImageTintIdleChecked = ImageToggleButtonStyles.ImageToggleButtonLargeAlternativeStyle.ImageTintPressed;
                ImageTintPressed = ImageToggleButtonStyles.ImageToggleButtonLargeAlternativeStyle.ImageTintPressed;
                ImageTintDisabled = ImageToggleButtonStyles.ImageToggleButtonLargeAlternativeStyle.ImageTintDisabled;
            }
        }
    }
}
