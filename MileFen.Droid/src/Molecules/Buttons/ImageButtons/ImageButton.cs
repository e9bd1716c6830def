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

        /// <summary>
        /// Set by the controls that show the button only with an image (navigation bar, action input
        /// field): the button shows when it gains an image and hides when it loses it. The same image
        /// set again leaves the visibility alone, so a screen's own visibility binding still decides.
        /// </summary>
        internal bool ShownByImage { get; set; }

        public new string ImageResource
        {
            get => base.ImageResource;
            set
            {
                var hadImage = !string.IsNullOrEmpty(base.ImageResource);
                base.ImageResource = value;
                if (ShownByImage && string.IsNullOrEmpty(value) == hadImage) IsHidden = hadImage;
            }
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
