/*
 * Lays out a vertically centred horizontal row: left image, stretching text, suffix text and right
 * image. Most properties pass straight through to the child views. The image and suffix setters
 * also hide their view when given null or an empty string, so the row shrinks to the parts that
 * have content. Subclasses call base.ConstructComponent first and then style the children through
 * these properties, because the children exist only after that call.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MileFen.Core.Definitions.Atoms.ImageViews;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.ListItems;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Containers;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;

namespace MileFen.Droid.Source.Molecules.ListItems
{
    /// <summary>
    /// A row of a left image, a text, a suffix text and a right image; images without a
    /// resource stay hidden.
    /// </summary>
    public abstract class BaseListItem : Container, IListItem
    {
        private ImageView _leftImageView;
        private ImageView _rightImageView;
        private BodyMTextField _textField;
        private BodyMTextField _suffixTextField;
        /// <summary>
        /// The field starts as true, but the text field gets the value only when the setter runs,
        /// so the text field keeps its own default until then.
        /// </summary>
        private bool _multipleTextLines = true;

        protected BaseListItem(Context context) : base(context) { }
        protected BaseListItem(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        protected BaseListItem(Context context, IAttributeSet attributes) : base(context, attributes) { }
        protected BaseListItem(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public ITextField TextField => _textField;
        public IImageView LeftImageView => _leftImageView;
        public IImageView RightImageView => _rightImageView;

        public string Text { get => _textField.Text; set => _textField.Text = value; }
        public Color TextColor { get => _textField.TextTintColor; set => _textField.TextTintColor = value; }

        public bool MultipleTextLines
        {
            get => _multipleTextLines;
            set
            {
                _multipleTextLines = value;
                _textField.MultipleLines = value;
            }
        }

        public string LeftImageResource { get => _leftImageView.ImageResource; set => SetImage(_leftImageView, value); }
        public string RightImageResource { get => _rightImageView.ImageResource; set => SetImage(_rightImageView, value); }
        public Color LeftImageTintColor { get => _leftImageView.ImageTintColor; set => _leftImageView.ImageTintColor = value; }
        public Color RightImageTintColor { get => _rightImageView.ImageTintColor; set => _rightImageView.ImageTintColor = value; }

        public string SuffixText
        {
            get => _suffixTextField.Text;
            set
            {
                _suffixTextField.Text = value;
                // A null or empty suffix hides the suffix view, so it takes no width in the row.
                _suffixTextField.IsHidden = string.IsNullOrEmpty(value);
            }
        }

        public Color SuffixColor { get => _suffixTextField.TextTintColor; set => _suffixTextField.TextTintColor = value; }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Horizontal;
            SetGravity(GravityFlags.CenterVertical);
            // 24 dp is converted once to pixels and used as both dimensions of both images.
            var imageSize = (int)Context.DpToPixels(24);
            _leftImageView = new ImageView(Context) { IsHidden = true, LayoutParameters = new LinearLayout.LayoutParams(imageSize, imageSize) };
            // Zero width with weight 1 gives the text all the width left over, which pushes the
            // suffix and the right image to the end of the row.
            _textField = new BodyMTextField(Context) { LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1) };
            _suffixTextField = new BodyMTextField(Context) { IsHidden = true };
            _rightImageView = new ImageView(Context) { IsHidden = true, LayoutParameters = new LinearLayout.LayoutParams(imageSize, imageSize) };
            // The order of these calls sets the left-to-right order; NavigationalListItem inserts
            // its badge at ChildCount - 1, so it depends on the right image being added last.
            AddView(_leftImageView);
            AddView(_textField);
            AddView(_suffixTextField);
            AddView(_rightImageView);
        }

        /// <summary>
        /// The resource is assigned first, then the view is hidden when the resource is null or
        /// empty, so an image view with nothing to show takes no space.
        /// </summary>
        private static void SetImage(ImageView imageView, string resource)
        {
            imageView.ImageResource = resource;
            imageView.IsHidden = string.IsNullOrEmpty(resource);
        }
    }
}
