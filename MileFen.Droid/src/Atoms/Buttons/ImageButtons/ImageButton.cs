/*
 * Gives the image button its look by copying one of two style sets from ImageButtonStyles: the
 * normal style, or the alternative style when IsAlternative is true. The base class runs this
 * during construction and again each time IsAlternative changes, so values set earlier from XML or
 * code are replaced. All four constructors only forward to the base class.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using static MileFen.Core.Resources.Styles.Buttons.ImageButtonStyles;
using Size = System.Drawing.Size;

namespace MileFen.Droid.Source.Atoms.Buttons.ImageButtons
{
    /// <summary>
    /// An Android class representing an imagebutton, based on a generic implementation found within MileFen.Droid.
    /// </summary>
    public class ImageButton : BaseImageButton
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public ImageButton(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public ImageButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        /// <summary>
        /// Each tint assignment except the pressed tint applies the colour filter again at once.
        /// Width, Height and PaddingImage take dp values.
        /// </summary>
        public override void ApplyStyle()
        {
            if (!IsAlternative)
            {
                Width = ImageButtonStyle.Width;
                Height = ImageButtonStyle.Height;
                PaddingImage = ImageButtonStyle.PaddingImage;
                ImageTintIdle = ImageButtonStyle.ImageTintIdle;
                ImageTintPressed = ImageButtonStyle.ImageTintPressed;
                ImageTintDisabled = ImageButtonStyle.ImageTintDisabled;
            }
            else
            {
                Width = ImageButtonAlternativeStyle.Width;
                Height = ImageButtonAlternativeStyle.Height;
                PaddingImage = ImageButtonAlternativeStyle.PaddingImage;
                ImageTintIdle = ImageButtonAlternativeStyle.ImageTintIdle;
                ImageTintPressed = ImageButtonAlternativeStyle.ImageTintPressed;
                ImageTintDisabled = ImageButtonAlternativeStyle.ImageTintDisabled;
            }
        }
    }
}
