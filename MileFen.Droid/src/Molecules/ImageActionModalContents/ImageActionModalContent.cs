/*
 * Builds a vertical modal body with a full-width image at the top. Below the image, a padded inner
 * container holds a tagline, a title, an empty content container for the caller to fill, and a
 * positive and a negative button, in that order. All child views are created in ConstructComponent
 * and exposed through read-only properties, which are null before it runs. The explicit interface
 * members hand out the image and the content container as their interface types, while the public
 * ones give the concrete classes. TextFieldTagLineColor reads and writes the tagline's tint
 * directly.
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
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Containers;
using MileFen.Core.Definitions.Molecules.ImageActionModalContents;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Containers;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;

namespace MileFen.Droid.Source.Molecules.ImageActionModalContents
{
    /// <summary>
    /// The content of an image modal: an image on top, a tagline, a title, a container the
    /// screen fills, and a positive and a negative button.
    /// </summary>
    public class ImageActionModalContent : Container, IImageActionModalContent
    {
        private ImageView _imageView;
        private BodySTextField _textFieldTagline;
        private TitleSTextField _textFieldTitle;
        private Container _contentContainer;
        private PrimaryLargeDefaultButton _buttonPositive;
        private SecondaryLargeDefaultButton _buttonNegative;

        public ImageActionModalContent(Context context) : base(context) { }
        protected ImageActionModalContent(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public ImageActionModalContent(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public ImageView ImageView => _imageView;
        public ITextField TextFieldTagline => _textFieldTagline;
        public ITextField TextFieldTitle => _textFieldTitle;
        public Container ContentContainer => _contentContainer;
        public IDefaultButton ButtonPositive => _buttonPositive;
        public IDefaultButton ButtonNegative => _buttonNegative;
        public Color TextFieldTagLineColor { get => _textFieldTagline.TextTintColor; set => _textFieldTagline.TextTintColor = value; }

        IImageView IImageActionModalContent.ImageView => _imageView;
        IContainer IImageActionModalContent.ContentContainer => _contentContainer;

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Vertical;
            // The outer container has no padding or spacing, so the image reaches the edges; the
            // inner body supplies the padding.
            Padding = 0;
            Spacing = 0;
            _imageView = new ImageView(Context) { LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) };
            // Kept only as a local, so it can be reached only through the view tree.
            var body = new Container(Context) { Padding = 20, Spacing = 10 };
            _textFieldTagline = new BodySTextField(Context);
            _textFieldTitle = new TitleSTextField(Context);
            // Zero padding, so the caller's children sit at the body's padded edge like the
            // tagline and the title.
            _contentContainer = new Container(Context) { Padding = 0 };
            _buttonPositive = new PrimaryLargeDefaultButton(Context);
            _buttonNegative = new SecondaryLargeDefaultButton(Context);
            body.AddView(_textFieldTagline);
            body.AddView(_textFieldTitle);
            body.AddView(_contentContainer);
            body.AddView(_buttonPositive);
            body.AddView(_buttonNegative);
            // The image is added before the body, so it sits on top in this vertical layout.
            AddView(_imageView);
            AddView(body);
        }
    }
}
