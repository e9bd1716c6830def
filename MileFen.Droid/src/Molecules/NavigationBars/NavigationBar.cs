/*
 * Builds a vertical bar: a padded horizontal row of left button, stretched title, second-right and
 * first-right buttons, sitting above a container that holds the divider. Nearly every public
 * property forwards straight to a child view made in ConstructComponent, so it needs that method
 * to have run first. Only TextAndButtonTintColor checks for this. The tint fans out to the title
 * and all three buttons, while HideDivider hides the divider's container with its padding.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.Dividers;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.NavigationBars;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Styles.NavigationBars;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;
using ImageButton = MileFen.Droid.Source.Molecules.Buttons.ImageButtons.ImageButton;

namespace MileFen.Droid.Source.Molecules.NavigationBars
{
    /// <summary>
    /// The top bar of a header: a left (back) button, the title, two right buttons and a divider
    /// below. A button without an image resource stays hidden.
    /// </summary>
    public class NavigationBar : Container, INavigationBar
    {
        private ImageButton _leftImageButton;
        private ImageButton _firstRightImageButton;
        private ImageButton _secondRightImageButton;
        private TitleXSTextField _textField;
        private DefaultDivider _divider;
        private Container _dividerContainer;
        /// <summary>
        /// Stored apart from the children so the getter returns the last value even when it was set
        /// before the children existed.
        /// </summary>
        private Color _textAndButtonTintColor;
        private bool _hideDivider;

        public NavigationBar(Context context) : base(context) { }
        protected NavigationBar(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public NavigationBar(Context context, IAttributeSet attributes) : base(context, attributes) { }

        /// <summary>
        /// These return the same button instances as LeftImageButton, FirstRightImageButton and
        /// SecondRightImageButton below; there are two names for one set of buttons.
        /// </summary>
        public ImageButton NavigationLeftImageButton => _leftImageButton;
        public ImageButton NavigationFirstRightImageButton => _firstRightImageButton;
        public ImageButton NavigationSecondRightImageButton => _secondRightImageButton;

        public ImageButton LeftImageButton => _leftImageButton;
        public ITextField TextField => _textField;
        public ImageButton FirstRightImageButton => _firstRightImageButton;
        public ImageButton SecondRightImageButton => _secondRightImageButton;

        /// <summary>
        /// The explicit implementations hand out the same concrete buttons typed as IImageButton,
        /// so callers through INavigationBar see the interface and direct callers see ImageButton.
        /// </summary>
        IImageButton INavigationBar.LeftImageButton => _leftImageButton;
        IImageButton INavigationBar.FirstRightImageButton => _firstRightImageButton;
        IImageButton INavigationBar.SecondRightImageButton => _secondRightImageButton;
        public IDivider Divider => _divider;

        /// <summary>
        /// The padding is applied to the container around the divider rather than the divider,
        /// which insets the line from the bar's edges.
        /// </summary>
        public float DividerPaddingLeft { get => _dividerContainer.PaddingLeft; set => _dividerContainer.PaddingLeft = value; }
        public float DividerPaddingRight { get => _dividerContainer.PaddingRight; set => _dividerContainer.PaddingRight = value; }
        public float DividerHeight { get => _divider.Height; set => _divider.Height = value; }

        public Color TextAndButtonTintColor
        {
            get => _textAndButtonTintColor;
            set
            {
                _textAndButtonTintColor = value;
                // Before the children exist, only the field is updated. ConstructComponent later
                // assigns the style's tint through this setter, which replaces any value stored
                // earlier.
                if (_textField == null) return;
                _textField.TextTintColor = value;
                // Only the idle image tint of each button changes; tints for other button states
                // are left as they are.
                _leftImageButton.ImageTintIdle = value;
                _firstRightImageButton.ImageTintIdle = value;
                _secondRightImageButton.ImageTintIdle = value;
            }
        }

        public Color DividerBackgroundColor { get => _divider.BackgroundColor; set => _divider.BackgroundColor = value; }

        public bool HideDivider
        {
            get => _hideDivider;
            set
            {
                _hideDivider = value;
                // Hiding the container hides the divider and its padding together. DividerHeight
                // and DividerBackgroundColor keep their values for when it is shown again.
                _dividerContainer.IsHidden = value;
            }
        }

        /// <summary>
        /// Like the image and command properties below, this dereferences a child with no null
        /// check, so it throws if used before ConstructComponent has created the children.
        /// </summary>
        public string Title { get => _textField.Text; set => _textField.Text = value; }

        public string LeftImageButtonImageResource { get => _leftImageButton.ImageResource; set => _leftImageButton.ImageResource = value; }
        public string FirstRightImageButtonImageResource { get => _firstRightImageButton.ImageResource; set => _firstRightImageButton.ImageResource = value; }
        public string SecondRightImageButtonImageResource { get => _secondRightImageButton.ImageResource; set => _secondRightImageButton.ImageResource = value; }

        public IMvxAsyncCommand LeftImageButtonCommand { get => _leftImageButton.ClickCommand; set => _leftImageButton.ClickCommand = value; }
        public IMvxAsyncCommand FirstRightImageButtonCommand { get => _firstRightImageButton.ClickCommand; set => _firstRightImageButton.ClickCommand = value; }
        public IMvxAsyncCommand SecondRightImageButtonCommand { get => _secondRightImageButton.ClickCommand; set => _secondRightImageButton.ClickCommand = value; }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            // The outer bar has no padding so the divider can span the full width; the row below
            // carries its own padding of 10.
            Padding = 0;
            Spacing = 0;
            ViewOrientation = ViewOrientation.Vertical;

            var row = new Container(Context)
            {
                ViewOrientation = ViewOrientation.Horizontal,
                Spacing = 0,
                Padding = 10,
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };
            // Keeps the buttons and the one-line title aligned on the row's vertical center.
            row.SetGravity(GravityFlags.CenterVertical);
            // The buttons start hidden; per the class summary, they appear once they get an image
            // resource.
            _leftImageButton = new ImageButton(Context) { IsHidden = true, ShownByImage = true };
            // Width 0 with weight 1 gives the title all the width the visible buttons leave over,
            // and the text is centered within that space.
            _textField = new TitleXSTextField(Context)
            {
                TextAlignment = MileFen.Core.Enums.TextAlignment.Center,
                MaxLines = 1,
                LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1)
            };
            _secondRightImageButton = new ImageButton(Context) { IsHidden = true, ShownByImage = true };
            _firstRightImageButton = new ImageButton(Context) { IsHidden = true, ShownByImage = true };
            row.AddView(_leftImageButton);
            row.AddView(_textField);
            // The second-right button is added before the first-right one, so the first-right
            // button sits at the far right edge and the second-right one sits between it and the
            // title.
            row.AddView(_secondRightImageButton);
            row.AddView(_firstRightImageButton);

            // The divider is wrapped in its own container so that DividerPaddingLeft and
            // DividerPaddingRight can inset it and HideDivider can hide it.
            _dividerContainer = new Container(Context) { Padding = 0, Spacing = 0 };
            _divider = new DefaultDivider(Context);
            _dividerContainer.AddView(_divider);

            AddView(row);
            AddView(_dividerContainer);

            // Assigned through the properties rather than the fields so the style colors reach the
            // title, the three buttons and the divider now that they exist.
            TextAndButtonTintColor = NavigationBarStyles.NavigationBarStyle.TextAndButtonTintColor;
            DividerBackgroundColor = NavigationBarStyles.NavigationBarStyle.DividerBackgroundColor;
        }
    }
}
