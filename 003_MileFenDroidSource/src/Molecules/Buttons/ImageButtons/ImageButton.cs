using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Droid.Source.Extentions;

namespace MileFen.Droid.Source.Molecules.Buttons.ImageButtons
{
    /// <summary>
    /// The image button of the molecules (navigation bar buttons and the like): the atom image
    /// button with visibility, background colours and the image size as the molecule defines them.
    /// </summary>
    public class ImageButton : Atoms.Buttons.ImageButtons.ImageButton, IImageButton
    {
        private System.Drawing.Color _backgroundColorIdle = System.Drawing.Color.Transparent;

        public ImageButton(Context context) : base(context) { }
        public ImageButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public ImageButton(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public ImageButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public bool IsHidden
        {
            get => Visibility == ViewStates.Gone;
            set => Visibility = value ? ViewStates.Gone : ViewStates.Visible;
        }

        public float ImageViewWidth { get => Width; set => Width = value; }
        public float ImageViewHeight { get => Height; set => Height = value; }

        /// <summary>
        /// The padding around the image in dp.
        /// </summary>
        public float Padding { get => PaddingImage; set => PaddingImage = value; }

        public System.Drawing.Color BackgroundColorIdle
        {
            get => _backgroundColorIdle;
            set
            {
                _backgroundColorIdle = value;
                SetBackgroundColor(value.ToAndroidColor());
            }
        }

        public System.Drawing.Color BackgroundColorPressed { get; set; }
    }
}
