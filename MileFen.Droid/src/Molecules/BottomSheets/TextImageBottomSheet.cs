/*
 * Builds a vertical sheet of two parts: a divider wrapped in a padded container, then a horizontal
 * row with an image on the left and a text that fills the rest of the width. Divider insets and
 * colour, the text, the image resource and the image size are exposed as properties. Most of them
 * forward to child views that ConstructComponent creates, so they work only after it has run.
 * Image size is kept in dp fields and converted to pixel layout parameters each time it changes.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MileFen.Core.Definitions.Atoms.Dividers;
using MileFen.Core.Definitions.Atoms.ImageViews;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.BottomSheets;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Styles.BottomSheets;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Containers;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;

namespace MileFen.Droid.Source.Molecules.BottomSheets
{
    /// <summary>
    /// A bottom sheet with a divider and a row of an image and a text.
    /// </summary>
    public class TextImageBottomSheet : Container, ITextImageBottomSheet
    {
        /// <summary>
        /// Wraps the divider so its left and right insets can be set as the wrapper's padding,
        /// leaving the divider itself untouched.
        /// </summary>
        private Container _dividerContainer;
        private DefaultDivider _divider;
        private ImageView _imageView;
        private BodyMTextField _textField;
        /// <summary>
        /// Image size in dp, 24 by 24 by default. It is stored here so it can be set before the
        /// image view exists.
        /// </summary>
        private float _imageViewWidth = 24;
        private float _imageViewHeight = 24;

        public TextImageBottomSheet(Context context) : base(context) { }
        protected TextImageBottomSheet(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public TextImageBottomSheet(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public TextImageBottomSheet(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public IDivider Divider => _divider;
        /// <summary>
        /// The divider insets are the wrapper container's padding, not the divider's own.
        /// </summary>
        public float DividerPaddingLeft { get => _dividerContainer.PaddingLeft; set => _dividerContainer.PaddingLeft = value; }
        public float DividerPaddingRight { get => _dividerContainer.PaddingRight; set => _dividerContainer.PaddingRight = value; }
        public Color DividerBackgroundColor { get => _divider.BackgroundColor; set => _divider.BackgroundColor = value; }
        public ITextField TextField => _textField;
        public IImageView ImageView => _imageView;

        public string TextFieldText { get => _textField.Text; set => _textField.Text = value; }
        public string ImageViewResource { get => _imageView.ImageResource; set => _imageView.ImageResource = value; }

        /// <summary>
        /// Each setter stores the dp value and then rebuilds the image's layout parameters from
        /// both stored values.
        /// </summary>
        public float ImageViewWidth { get => _imageViewWidth; set { _imageViewWidth = value; UpdateImageSize(); } }
        public float ImageViewHeight { get => _imageViewHeight; set { _imageViewHeight = value; UpdateImageSize(); } }

        public override void ApplyStyle()
        {
            base.ApplyStyle();
            // Takes the base button sheet's background colour, so this sheet matches the button
            // sheets.
            BackgroundColor = BottomSheetStyles.BaseButtonBottomSheetStyle.BackgroundColor;
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Vertical;
            // With no outer padding or spacing, the gaps between divider, row and edges come only
            // from the children.
            Padding = 0;
            Spacing = 0;
            _dividerContainer = new Container(Context) { Padding = 0, Spacing = 0 };
            _divider = new DefaultDivider(Context);
            _dividerContainer.AddView(_divider);
            DividerPaddingLeft = BottomSheetStyles.BaseButtonBottomSheetStyle.DividerPaddingLeft;
            DividerPaddingRight = BottomSheetStyles.BaseButtonBottomSheetStyle.DividerPaddingRight;
            // Spacing 10 sets the gap between image and text. Centring vertically keeps the image
            // level with the middle of a taller, multi-line text.
            var row = new Container(Context) { ViewOrientation = ViewOrientation.Horizontal, Spacing = 10 };
            row.SetGravity(GravityFlags.CenterVertical);
            _imageView = new ImageView(Context);
            // Width 0 with weight 1 gives the text all the width left over after the image, so
            // long text wraps inside it.
            _textField = new BodyMTextField(Context) { LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1) };
            row.AddView(_imageView);
            row.AddView(_textField);
            // Children of a vertical container stack in the order they are added, so the divider
            // goes above the image row.
            AddView(_dividerContainer);
            AddView(row);
            // Applies the stored size now that _imageView exists. Earlier setter calls were
            // skipped by the null check below.
            UpdateImageSize();
        }

        private void UpdateImageSize()
        {
            // The size setters may run before construction. The stored dp values are applied
            // later, when ConstructComponent calls this again.
            if (_imageView == null) return;
            // New parameters replace any earlier ones. The int casts drop fractional pixels after
            // the dp conversion.
            _imageView.LayoutParameters = new LinearLayout.LayoutParams((int)Context.DpToPixels(_imageViewWidth), (int)Context.DpToPixels(_imageViewHeight));
        }
    }
}
