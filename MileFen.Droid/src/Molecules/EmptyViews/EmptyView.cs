/*
 * Stacks a centered image, title, description and secondary button vertically. The image, title
 * and description start hidden, and each setter shows its view only for a non-null, non-empty
 * value, so unset parts take no space. Button text, visibility and ClickCommand are forwarded
 * straight to the button, with no copy kept here. ApplyStyle takes padding, spacing and background
 * color from EmptyViewStyles.EmptyViewStyle.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.EmptyViews;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Styles.EmptyViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Containers;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;

namespace MileFen.Droid.Source.Molecules.EmptyViews
{
    /// <summary>
    /// What a list shows when it has no items: an image, a title, a description and an optional
    /// button that runs ClickCommand.
    /// </summary>
    public class EmptyView : Container, IEmptyView
    {
        private ImageView _imageView;
        private TitleSTextField _titleTextField;
        private BodyMTextField _descriptionTextField;
        private SecondaryLargeDefaultButton _button;

        public EmptyView(Context context) : base(context) { }
        protected EmptyView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public EmptyView(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public EmptyView(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public string ImageResource
        {
            get => _imageView.ImageResource;
            set
            {
                _imageView.ImageResource = value;
                // Null or "" hides the image; any other value shows it.
                _imageView.IsHidden = string.IsNullOrEmpty(value);
            }
        }

        public string TitleText
        {
            get => _titleTextField.Text;
            set
            {
                _titleTextField.Text = value;
                _titleTextField.IsHidden = string.IsNullOrEmpty(value);
            }
        }

        public string DescriptionText
        {
            get => _descriptionTextField.Text;
            set
            {
                _descriptionTextField.Text = value;
                _descriptionTextField.IsHidden = string.IsNullOrEmpty(value);
            }
        }

        /// <summary>
        /// Unlike the other parts, the button is not hidden in ConstructComponent. Its visibility
        /// follows IsButtonHidden only and does not depend on ButtonText.
        /// </summary>
        public string ButtonText { get => _button.Text; set => _button.Text = value; }

        public bool IsButtonHidden { get => _button.IsHidden; set => _button.IsHidden = value; }

        /// <summary>
        /// The command is held by the button itself, so reading it back returns whatever the button
        /// has.
        /// </summary>
        public IMvxAsyncCommand ClickCommand { get => _button.ClickCommand; set => _button.ClickCommand = value; }

        public IDefaultButton TextButton => _button;

        public override void ApplyStyle()
        {
            base.ApplyStyle();
            // These style values replace any padding, spacing or background set on this view
            // before ApplyStyle runs.
            Padding = EmptyViewStyles.EmptyViewStyle.Padding;
            Spacing = EmptyViewStyles.EmptyViewStyle.Spacing;
            BackgroundColor = EmptyViewStyles.EmptyViewStyle.BackgroundColor;
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Vertical;
            // Centers each child horizontally within the vertical stack.
            SetGravity(GravityFlags.CenterHorizontal);
            _imageView = new ImageView(Context) { IsHidden = true, CornerRadius = EmptyViewStyles.EmptyViewStyle.ImageCornerRadius };
            // Both texts are centered so that they line up under the centered image.
            _titleTextField = new TitleSTextField(Context) { IsHidden = true, TextAlignment = MileFen.Core.Enums.TextAlignment.Center };
            _descriptionTextField = new BodyMTextField(Context) { IsHidden = true, TextAlignment = MileFen.Core.Enums.TextAlignment.Center };
            _button = new SecondaryLargeDefaultButton(Context);
            // The order of these AddView calls fixes the top-to-bottom order: image, title,
            // description, button.
            AddView(_imageView);
            AddView(_titleTextField);
            AddView(_descriptionTextField);
            AddView(_button);
        }
    }
}
