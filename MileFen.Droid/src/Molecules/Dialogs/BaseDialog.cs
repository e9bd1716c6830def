/*
 * Builds a dialog card and shows it centered on a full-screen overlay that helper extensions add
 * to the main activity, with the back key routed to the close action. ConstructComponent lays out
 * the card, lets the subclass create its buttons and then wires each button that exists. A click
 * starts the matching action, hides the dialog, then awaits the action's task and logs any
 * exception. Show and Hide are guarded by IsShown, and on hide the card is detached from the
 * overlay so it can be shown again.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Dialogs;
using MileFen.Core.Definitions.Molecules.ListItems;
using MileFen.Core.Definitions.Molecules.Selectors;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Styles.Dialogs;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Common.Enums;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.Selectors;
using ImageButton = MileFen.Droid.Source.Molecules.Buttons.ImageButtons.ImageButton;

namespace MileFen.Droid.Source.Molecules.Dialogs
{
    /// <summary>
    /// A dialog card (close button, title, body, optional list item and checkbox, buttons) shown
    /// over a full-screen overlay added to the current activity. A button click runs its action
    /// and closes the dialog; the positive and negative actions get the checkbox state. The back
    /// key does what the close button does.
    /// </summary>
    public abstract class BaseDialog : Container, IDialog
    {
        /// <summary>
        /// Used both as the depth in the overlay's tag and as the depth passed when the overlay is
        /// shown.
        /// </summary>
        public const int DialogDepth = 98;

        private FrameLayout _overlay;
        private TitleSTextField _textFieldTitle;
        private BodyMTextField _textFieldBody;
        private ImageButton _buttonClose;
        private ListItem _listItem;
        private CheckBoxSelector _selector;
        /// <summary>
        /// Kept here because the overlay exists only while the dialog is shown; Show applies it to
        /// each new overlay.
        /// </summary>
        private Color _overlayBackgroundColor;
        private bool _isButtonAlternativeStyle;

        protected BaseDialog(Context context) : base(context) { }
        protected BaseDialog(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }

        public int Depth => DialogDepth;

        public bool IsShown { get; private set; }

        protected Container ButtonContainer { get; private set; }

        public ITextField TextFieldTitle => _textFieldTitle;
        public ITextField TextFieldBody => _textFieldBody;
        public IDefaultButton ButtonPositive { get; protected set; }
        public IDefaultButton ButtonNegative { get; protected set; }
        public IDefaultButton ButtonNeutral { get; protected set; }
        public IImageButton ButtonClose => _buttonClose;
        public IImageToggleButtonSelector Selector => _selector;
        public IListItem ListItem => _listItem;

        public Color TitleTextColor { get => _textFieldTitle.TextTintColor; set => _textFieldTitle.TextTintColor = value; }
        public Color BodyTextColor { get => _textFieldBody.TextTintColor; set => _textFieldBody.TextTintColor = value; }
        public Color CloseButtonTintColor { get => _buttonClose.ImageTintIdle; set => _buttonClose.ImageTintIdle = value; }
        /// <summary>
        /// One color is used for the checked and unchecked states and for the label.
        /// </summary>
        public Color SelectorTintColor { get => _selector.ColorChecked; set { _selector.ColorChecked = value; _selector.ColorUnChecked = value; _selector.TitleTextField.TextTintColor = value; } }

        public Color OverlayBackgroundColor
        {
            get => _overlayBackgroundColor;
            set
            {
                _overlayBackgroundColor = value;
                _overlay?.SetBackgroundColor(value.ToAndroidColor());
            }
        }

        public bool IsButtonAlternativeStyle
        {
            get => _isButtonAlternativeStyle;
            set
            {
                _isButtonAlternativeStyle = value;
                // Buttons that a subclass does not create stay null and are skipped.
                foreach (var button in new[] { ButtonPositive, ButtonNegative, ButtonNeutral })
                {
                    if (button != null) button.IsAlternative = value;
                }
            }
        }

        public bool HasCheckBox { get => !_selector.IsHidden; set => _selector.IsHidden = !value; }
        public bool HasListItem { get => !_listItem.IsHidden; set => _listItem.IsHidden = !value; }

        /// <summary>
        /// The bool passed in is the checkbox state at the moment of the click.
        /// </summary>
        public Func<bool, Task> ButtonPositiveClickedAction { get; set; }
        public Func<bool, Task> ButtonNegativeClickedAction { get; set; }
        public Func<Task> ButtonNeutralClickedAction { get; set; }
        public Func<Task> ButtonCloseClickedAction { get; set; }

        /// <summary>
        /// Adds the buttons of this dialog kind to ButtonContainer.
        /// </summary>
        protected abstract void CreateButtons();

        public override void ApplyStyle()
        {
            base.ApplyStyle();
            CornerRadius = DialogStyles.BaseDialogStyle.CornerRadius;
            BackgroundColor = DialogStyles.BaseDialogStyle.BackgroundColor;
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Vertical;
            Padding = 20;
            Spacing = 10;
            // Taps on the card stop at the card instead of reaching the overlay behind it.
            Clickable = true;
            _buttonClose = new ImageButton(Context) { ImageResource = "basic_close" };
            var closeRow = new Container(Context) { Padding = 0, Spacing = 0, ViewOrientation = ViewOrientation.Horizontal };
            closeRow.SetGravity(GravityFlags.End);
            closeRow.AddView(_buttonClose);
            _textFieldTitle = new TitleSTextField(Context);
            _textFieldBody = new BodyMTextField(Context);
            _listItem = new ListItem(Context) { IsHidden = true };
            _selector = new CheckBoxSelector(Context) { IsHidden = true };
            ButtonContainer = new Container(Context) { Padding = 0, Spacing = 10, ViewOrientation = ViewOrientation.Vertical };
            AddView(closeRow);
            AddView(_textFieldTitle);
            AddView(_textFieldBody);
            AddView(_listItem);
            AddView(_selector);
            AddView(ButtonContainer);
            // Must come after ButtonContainer is created and before the wiring below, because only
            // buttons set by this point get click handlers.
            CreateButtons();
            // The action is invoked when the argument is evaluated, so it runs up to its first
            // await before RunAction hides the dialog. With no action set, null is passed and the
            // dialog still hides.
            if (ButtonPositive is View positive) positive.Click += (s, e) => RunAction(ButtonPositiveClickedAction?.Invoke(_selector.IsChecked));
            if (ButtonNegative is View negative) negative.Click += (s, e) => RunAction(ButtonNegativeClickedAction?.Invoke(_selector.IsChecked));
            if (ButtonNeutral is View neutral) neutral.Click += (s, e) => RunAction(ButtonNeutralClickedAction?.Invoke());
            _buttonClose.Click += (s, e) => RunAction(ButtonCloseClickedAction?.Invoke());
            TitleTextColor = DialogStyles.BaseDialogStyle.TitleTextColor;
            BodyTextColor = DialogStyles.BaseDialogStyle.BodyTextColor;
            CloseButtonTintColor = DialogStyles.BaseDialogStyle.CloseButtonTintColor;
            SelectorTintColor = DialogStyles.BaseDialogStyle.SelectorTintColor;
            // Only the field is set, because no overlay exists yet.
            _overlayBackgroundColor = DialogStyles.BaseDialogStyle.OverlayBackgroundColor;
            // Runs after CreateButtons so the style reaches the buttons just made.
            IsButtonAlternativeStyle = DialogStyles.BaseDialogStyle.IsButtonAlternativeStyle;
        }

        protected static LinearLayout.LayoutParams ButtonLayoutParameters() => new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

        public Task Show()
        {
            // A second Show while the dialog is shown does nothing and adds no second overlay.
            if (IsShown) return Task.CompletedTask;
            IsShown = true;
            // A clickable overlay that fills the activity keeps taps from falling through to the
            // views below.
            _overlay = new FrameLayout(Context)
            {
                Clickable = true,
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent),
                Tag = new DepthTag("Dialog", Depth)
            };
            _overlay.SetBackgroundColor(_overlayBackgroundColor.ToAndroidColor());
            // The card fills the width minus 20 dp on each side and is centered at its own height.
            var margin = (int)Context.DpToPixels(20);
            var cardParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, GravityFlags.Center);
            cardParameters.SetMargins(margin, margin, margin, margin);
            // A view can have only one parent, so the card is first detached from any earlier one.
            this.RemoveViewFromParent();
            _overlay.AddView(this, cardParameters);
            _overlay.ShowInMainActivity(Depth);
            // The back key acts like the close button.
            _overlay.TakeBackKey(() => RunAction(ButtonCloseClickedAction?.Invoke()));
            return Task.CompletedTask;
        }

        public Task Hide()
        {
            if (!IsShown) return Task.CompletedTask;
            IsShown = false;
            // The card is removed from the overlay so the next Show can add it to a fresh one.
            _overlay?.RemoveFromMainActivity();
            _overlay?.RemoveView(this);
            _overlay = null;
            return Task.CompletedTask;
        }

        /// <summary>
        /// No animation; it only hides.
        /// </summary>
        public Task FadeAway() => Hide();

        /// <summary>
        /// Hides first and then waits for the action. Exceptions from the task are written to debug
        /// output and not rethrown, which matters because this method is async void.
        /// </summary>
        private async void RunAction(Task task)
        {
            await Hide();
            if (task == null) return;
            try
            {
                await task;
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e);
            }
        }
    }

    /// <summary>
    /// A dialog with one (positive) button.
    /// </summary>
    public class SingleButtonDialog : BaseDialog
    {
        public SingleButtonDialog(Context context) : base(context) { }
        protected SingleButtonDialog(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }

        /// <summary>
        /// Only the positive button exists, so the negative and neutral wiring is skipped.
        /// </summary>
        protected override void CreateButtons()
        {
            var positive = new PrimaryLargeDefaultButton(Context) { LayoutParameters = ButtonLayoutParameters() };
            ButtonPositive = positive;
            ButtonContainer.AddView(positive);
        }
    }

    /// <summary>
    /// A dialog with a positive and a negative button; ReverseButtonOrder puts the negative one
    /// first.
    /// </summary>
    public class DoubleButtonDialog : BaseDialog, IDoubleButtonDialog
    {
        private bool _reverseButtonOrder;

        public DoubleButtonDialog(Context context) : base(context) { }
        protected DoubleButtonDialog(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }

        public bool ReverseButtonOrder
        {
            get => _reverseButtonOrder;
            set
            {
                // Rebuilds the two-button order, which defaults to positive then negative.
                // Re-adding the buttons makes the spacing follow whichever button is now first.
                _reverseButtonOrder = value;
                var positive = (View)ButtonPositive;
                var negative = (View)ButtonNegative;
                ButtonContainer.RemoveAllViews();
                ButtonContainer.AddView(value ? negative : positive);
                ButtonContainer.AddView(value ? positive : negative);
            }
        }

        /// <summary>
        /// Positive comes before negative until ReverseButtonOrder is set.
        /// </summary>
        protected override void CreateButtons()
        {
            var positive = new PrimaryLargeDefaultButton(Context) { LayoutParameters = ButtonLayoutParameters() };
            var negative = new SecondaryLargeDefaultButton(Context) { LayoutParameters = ButtonLayoutParameters() };
            ButtonPositive = positive;
            ButtonNegative = negative;
            ButtonContainer.AddView(positive);
            ButtonContainer.AddView(negative);
        }
    }

    /// <summary>
    /// A dialog with a positive, a negative and a neutral button.
    /// </summary>
    public class TripleButtonDialog : BaseDialog
    {
        public TripleButtonDialog(Context context) : base(context) { }
        protected TripleButtonDialog(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }

        /// <summary>
        /// The buttons stack top to bottom in the vertical ButtonContainer: positive, negative,
        /// then neutral.
        /// </summary>
        protected override void CreateButtons()
        {
            var positive = new PrimaryLargeDefaultButton(Context) { LayoutParameters = ButtonLayoutParameters() };
            var negative = new SecondaryLargeDefaultButton(Context) { LayoutParameters = ButtonLayoutParameters() };
            var neutral = new TertiaryLargeDefaultButton(Context) { LayoutParameters = ButtonLayoutParameters() };
            ButtonPositive = positive;
            ButtonNegative = negative;
            ButtonNeutral = neutral;
            ButtonContainer.AddView(positive);
            ButtonContainer.AddView(negative);
            ButtonContainer.AddView(neutral);
        }
    }
}
