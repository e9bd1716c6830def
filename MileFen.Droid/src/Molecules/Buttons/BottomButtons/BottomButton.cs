/*
 * Builds a tappable tile with an icon stacked above a centred text, sized and padded from the
 * bottom-button style table. Icon size is kept in dp fields and turned into pixel layout
 * parameters when the image view exists. One colour tints both icon and text. A tap on the tile
 * goes through OnButtonClicked, which notifies three kinds of listeners in a fixed order: the
 * Clicked event, then ClickedAction, then ClickCommand.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Styles.Buttons;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Containers;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;

namespace MileFen.Droid.Source.Molecules.Buttons.BottomButtons
{
    /// <summary>
    /// A button of a growing bottom sheet: an icon above a text; a click runs ClickCommand.
    /// </summary>
    public class BottomButton : Container, IBottomButton
    {
        private ImageView _imageView;
        private BodySTextField _textField;
        /// <summary>
        /// Both stay 0 until ConstructComponent copies the style's icon size in through the
        /// setters.
        /// </summary>
        private float _imageViewWidth;
        private float _imageViewHeight;
        private Color _colorIconAndText;
        private Color _colorBackgroundIdle;

        public BottomButton(Context context) : base(context) { }
        protected BottomButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public BottomButton(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public event EventHandler Clicked;
        public Action ClickedAction { get; set; }
        public IMvxAsyncCommand ClickCommand { get; set; }

        public string Text { get => _textField.Text; set => _textField.Text = value; }
        public string ImageResource { get => _imageView.ImageResource; set => _imageView.ImageResource = value; }

        public float ImageViewWidth { get => _imageViewWidth; set { _imageViewWidth = value; UpdateImageSize(); } }
        public float ImageViewHeight { get => _imageViewHeight; set { _imageViewHeight = value; UpdateImageSize(); } }

        /// <summary>
        /// A single colour is written to both the text tint and the image tint, so icon and label
        /// always match.
        /// </summary>
        public Color ColorIconAndText
        {
            get => _colorIconAndText;
            set
            {
                _colorIconAndText = value;
                _textField.TextTintColor = value;
                _imageView.ImageTintColor = value;
            }
        }

        public Color ColorBackgroundIdle
        {
            get => _colorBackgroundIdle;
            set
            {
                // Stored and applied straight away as the view's background.
                _colorBackgroundIdle = value;
                BackgroundColor = value;
            }
        }

        public Color ColorBackgroundPressed { get; set; }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            // Vertical and horizontally centred, so the icon sits centred above the text.
            ViewOrientation = ViewOrientation.Vertical;
            SetGravity(GravityFlags.CenterHorizontal);
            // Makes the whole tile receive taps, and each tap raises Click.
            Clickable = true;
            PaddingTop = BottomButtonStyles.BottomButtonStyle.PaddingTop;
            PaddingBottom = BottomButtonStyles.BottomButtonStyle.PaddingBottom;
            PaddingLeft = BottomButtonStyles.BottomButtonStyle.PaddingLeft;
            PaddingRight = BottomButtonStyles.BottomButtonStyle.PaddingRight;
            Spacing = BottomButtonStyles.BottomButtonStyle.Spacing;
            _imageView = new ImageView(Context);
            _textField = new BodySTextField(Context) { TextAlignment = MileFen.Core.Enums.TextAlignment.Center };
            AddView(_imageView);
            AddView(_textField);
            // Goes through the setters so the style's dp size becomes pixel layout parameters now
            // that _imageView exists.
            ImageViewWidth = BottomButtonStyles.BottomButtonStyle.ImageViewWidth;
            ImageViewHeight = BottomButtonStyles.BottomButtonStyle.ImageViewHeight;
            ColorIconAndText = BottomButtonStyles.BottomButtonStyle.ColorIconAndText;
            // Every tap on the tile is routed to OnButtonClicked.
            Click += OnButtonClicked;
        }

        private void UpdateImageSize()
        {
            // The size setters can run before the image view is created. Their values are applied
            // later, once it exists.
            if (_imageView == null) return;
            _imageView.LayoutParameters = new LinearLayout.LayoutParams((int)Context.DpToPixels(_imageViewWidth), (int)Context.DpToPixels(_imageViewHeight));
        }

        private void OnButtonClicked(object sender, EventArgs e)
        {
            // Listeners run in this order: event, action, command. The command's task is not
            // awaited, so this handler returns before the command finishes.
            Clicked?.Invoke(this, EventArgs.Empty);
            ClickedAction?.Invoke();
            ClickCommand?.ExecuteAsync();
        }
    }
}
