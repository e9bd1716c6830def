/*
 * Lays out a bottom sheet as a divider row followed by a horizontal row of text buttons. Its
 * properties expose the divider's colour and padding and the left button's text and command by
 * forwarding to those child views. ConstructComponent runs the base construction, builds both
 * child containers and adds them to this container with the divider first. The left button comes
 * from the virtual CreateLeftButton, and the internal button container stays reachable so more
 * buttons can sit beside it. Every forwarding property dereferences a child created in
 * ConstructComponent, so using one before that runs throws a NullReferenceException.
 */
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MileFen.Core.Colors;
using MileFen.Core.Definitions.Atoms.Dividers;
using MileFen.Core.Definitions.Molecules.BottomSheets;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.BottomSheets
{
    public abstract class BaseButtonBottomSheet : Container, IBottomSheet
    {
        /// <summary>
        /// Wraps the divider, so the DividerPadding properties pad this wrapper rather than the
        /// divider itself.
        /// </summary>
        private Container _dividerContainer;
        internal Container _textButtonContainer;

        public IDefaultButton LeftTextButton { get; private set; }
        public IDivider Divider { get; private set; }

        public Color DividerBackgroundColor {
            get => (Color)_dividerContainer.BackgroundColor;
            // The System.Drawing colour is converted to RgnColor on the way in and cast back
            // on the way out.
            set => _dividerContainer.BackgroundColor = (RgnColor)value;
        }
        public float DividerPaddingLeft {
            get => _dividerContainer.PaddingLeft;
            set => _dividerContainer.PaddingLeft = value;
        }
        public float DividerPaddingRight {
            get => _dividerContainer.PaddingRight;
            set => _dividerContainer.PaddingRight = value;
        }
        public IMvxAsyncCommand LeftButtonCommand {
            get => LeftTextButton.ClickCommand;
            set => LeftTextButton.ClickCommand = value;
        }
        public string LeftButtonText {
            get => LeftTextButton.Text;
            set => LeftTextButton.Text = value;
        }

        protected BaseButtonBottomSheet(Context context) : base(context)
        {
        }
        /// <summary>
        /// Used by the Android runtime to wrap an existing Java-side view from its JNI handle.
        /// </summary>
        protected BaseButtonBottomSheet(nint intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
        }
        protected BaseButtonBottomSheet(Context context, IAttributeSet attributes) : base(context, attributes)
        {
        }
        protected BaseButtonBottomSheet(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();

            _dividerContainer = new Container(Context)
            {
                Padding = 0,
                Spacing = 0,
            };
            Divider = new DefaultDivider(Context);
            // The cast holds because Divider was just given a DefaultDivider, and AddView needs
            // the concrete View.
            _dividerContainer.AddView((DefaultDivider)Divider);

            _textButtonContainer = new Container(Context)
            {
                ViewOrientation = ViewOrientation.Horizontal,
                LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent),
            };
            IDefaultButton leftButton = CreateLeftButton();
            // The cast needs whatever CreateLeftButton returns to be a View, and that applies to
            // overrides too.
            _textButtonContainer.AddView((View)leftButton);
            LeftTextButton = leftButton;

            AddView(_dividerContainer);
            AddView(_textButtonContainer);
        }

        /// <summary>
        /// Subclasses can override this to supply a different button type for the left slot.
        /// </summary>
        internal virtual IDefaultButton CreateLeftButton()
        {
            var leftButton = new PrimaryLargeDefaultButton(Context)
            {
                LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent, 1f),
            };
            return leftButton;
        }
    }
}
