/*
 * Puts an image above the text of a TextToggleButton. ConstructComponent turns the container
 * vertical and inserts an ImageView first. The overridden UpdateState lets the base set the text
 * and colours, then picks the image, its tint and its size for the current checked and disabled
 * state. Every base setter that calls UpdateState therefore refreshes the image too, as does
 * assigning ButtonImageBackground.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MileFen.Core.Definitions.Molecules.ToggleButtons;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.ToggleButtons.TextToggleButtons;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;

namespace MileFen.Droid.Source.Molecules.ToggleButtons.TextImageToggleButtons
{
    /// <summary>
    /// A text toggle button with an image above the text (the main menu's tabs); the image is
    /// the checked or unchecked one of ButtonImageBackground.
    /// </summary>
    public class TextImageToggleButton : TextToggleButton, ITextImageToggleButton
    {
        private ImageView _imageView;
        /// <summary>
        /// Starts non-null, so before any assignment UpdateState reads this object's default
        /// values.
        /// </summary>
        private TextImageToggleButtonImageBackground _buttonImageBackground = new TextImageToggleButtonImageBackground();

        public TextImageToggleButton(Context context) : base(context) { }
        protected TextImageToggleButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public TextImageToggleButton(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public TextImageToggleButtonImageBackground ButtonImageBackground
        {
            get => _buttonImageBackground;
            set
            {
                _buttonImageBackground = value;
                UpdateState();
            }
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Vertical;
            _imageView = new ImageView(Context);
            // Index 0 puts the image ahead of the text field and count badge that the base already
            // added, which places it on top in the vertical layout.
            AddView(_imageView, 0);
            UpdateState();
        }

        protected override void UpdateState()
        {
            base.UpdateState();
            var background = _buttonImageBackground;
            // The base ConstructComponent calls this override before the image view exists, and
            // ButtonImageBackground may be set to null. In either case only the base part is
            // applied.
            if (_imageView == null || background == null) return;
            _imageView.ImageResource = IsChecked ? background.ImageResourceChecked : background.ImageResourceUnchecked;
            // Disabled wins over checked for the tint only: a disabled, checked tab still shows
            // the checked image, tinted with ImageTintDisabled.
            _imageView.ImageTintColor = IsDisabled ? background.ImageTintDisabled : IsChecked ? background.ImageTintChecked : background.ImageTintUnchecked;
            // Both sizes must be positive. With a width of 24 and a height of 0, the image view
            // keeps its current layout parameters.
            if (background.WidthImage > 0 && background.HeightImage > 0)
            {
                _imageView.LayoutParameters = new LinearLayout.LayoutParams((int)Context.DpToPixels(background.WidthImage), (int)Context.DpToPixels(background.HeightImage));
            }
        }
    }
}
