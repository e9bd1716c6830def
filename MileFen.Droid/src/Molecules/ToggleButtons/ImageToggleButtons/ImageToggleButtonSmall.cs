/*
 * Sets an image toggle button's size, image padding and four image tints from one of two shared
 * small style definitions, chosen by IsAlternative. It mirrors the large variant field for field
 * and differs only in which style objects it reads. The constructors pass straight through to
 * BaseImageToggleButton, which decides when ApplyStyle is called and how these values are drawn.
 * The IntPtr and JniHandleOwnership constructor is the one the Android binding uses to wrap an
 * existing Java view.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Resources.Styles.ToggleButtons;

namespace MileFen.Droid.Source.Molecules.ToggleButtons.ImageToggleButtons
{
    /// <summary>
    /// Image toggle button with the small style (or its alternative style).
    /// </summary>
    public class ImageToggleButtonSmall : BaseImageToggleButton
    {
        public ImageToggleButtonSmall(Context context) : base(context) { }
        protected ImageToggleButtonSmall(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public ImageToggleButtonSmall(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public ImageToggleButtonSmall(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public override void ApplyStyle()
        {
            // IsAlternative is read only here, so flipping it has no visible effect until
            // ApplyStyle is called again.
            if (!IsAlternative)
            {
                Width = ImageToggleButtonStyles.ImageToggleButtonSmallStyle.Width;
                Height = ImageToggleButtonStyles.ImageToggleButtonSmallStyle.Height;
                PaddingImage = ImageToggleButtonStyles.ImageToggleButtonSmallStyle.PaddingImage;
                ImageTintIdleUnchecked = ImageToggleButtonStyles.ImageToggleButtonSmallStyle.ImageTintIdle;
                // The checked state reuses the pressed tint, so a checked button at rest and a
                // pressed one look alike.
                ImageTintIdleChecked = ImageToggleButtonStyles.ImageToggleButtonSmallStyle.ImageTintPressed;
                ImageTintPressed = ImageToggleButtonStyles.ImageToggleButtonSmallStyle.ImageTintPressed;
                ImageTintDisabled = ImageToggleButtonStyles.ImageToggleButtonSmallStyle.ImageTintDisabled;
            }
            else
            {
                Width = ImageToggleButtonStyles.ImageToggleButtonSmallAlternativeStyle.Width;
                Height = ImageToggleButtonStyles.ImageToggleButtonSmallAlternativeStyle.Height;
                PaddingImage = ImageToggleButtonStyles.ImageToggleButtonSmallAlternativeStyle.PaddingImage;
                ImageTintIdleUnchecked = ImageToggleButtonStyles.ImageToggleButtonSmallAlternativeStyle.ImageTintIdle;
                ImageTintIdleChecked = ImageToggleButtonStyles.ImageToggleButtonSmallAlternativeStyle.ImageTintPressed;
                ImageTintPressed = ImageToggleButtonStyles.ImageToggleButtonSmallAlternativeStyle.ImageTintPressed;
                ImageTintDisabled = ImageToggleButtonStyles.ImageToggleButtonSmallAlternativeStyle.ImageTintDisabled;
            }
        }
    }
}
