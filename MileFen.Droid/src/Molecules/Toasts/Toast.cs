/*
 * A toast card with a weighted message and an optional small button. State picks one of three
 * colour sets. Show wraps the toast in a full-screen frame that places it at the bottom with 20dp
 * margins and adds that frame to the main activity at depth ToastDepth. Hide removes the frame and
 * detaches the toast so it can be shown again. Show and Hide do their work at once and return
 * completed tasks, and IsShown makes repeated calls do nothing.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Toasts;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Styles.Toasts;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Common.Enums;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.Toasts
{
    /// <summary>
    /// A message card shown at the bottom of the current activity, coloured by its State, with an
    /// optional button that runs ButtonClickedAction. The toast service hides it again.
    /// </summary>
    public class Toast : Container, IToast
    {
        public const int ToastDepth = 99;

        private ToastState _state;
        private BodyMTextField _textField;
        private TertiarySmallDefaultButton _button;
        private FrameLayout _wrapper;
        private readonly bool _hasButton;

        public Toast(Context context, bool hasButton = false) : base(context)
        {
            _hasButton = hasButton;
            // Relies on ConstructComponent having created _button during base construction; the
            // hasButton choice only sets whether the button is hidden.
            _button.IsHidden = !hasButton;
        }

        /// <summary>
        /// With this constructor _hasButton stays false and the button's hidden state is not set.
        /// </summary>
        protected Toast(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }

        public int Depth => ToastDepth;
        public bool IsShown { get; private set; }

        public ITextField TextField => _textField;
        public IDefaultButton Button => _button;
        /// <summary>
        /// Both read and write the text field, so it must exist before State is first assigned.
        /// </summary>
        public Color TextColor { get => _textField.TextTintColor; set => _textField.TextTintColor = value; }
        public Color VerticalSideBarColor { get; set; }
        public float VerticalSideBarWidth { get; set; }
        public Func<Task> ButtonClickedAction { get; set; }

        public bool ButtonIsAlternative { get => _button.IsAlternative; set => _button.IsAlternative = value; }

        public ToastState State
        {
            get => _state;
            set
            {
                _state = value;
                // Any state other than Positive or Negative, Neutral included, uses the neutral
                // style.
                switch (value)
                {
                    case ToastState.Positive:
                        BackgroundColor = ToastStyles.ToastStylePositive.BackgroundColor;
                        TextColor = ToastStyles.ToastStylePositive.TextColor;
                        CornerRadius = ToastStyles.ToastStylePositive.CornerRadius;
                        break;
                    case ToastState.Negative:
                        BackgroundColor = ToastStyles.ToastStyleNegative.BackgroundColor;
                        TextColor = ToastStyles.ToastStyleNegative.TextColor;
                        CornerRadius = ToastStyles.ToastStyleNegative.CornerRadius;
                        break;
                    default:
                        BackgroundColor = ToastStyles.ToastStyleNeutral.BackgroundColor;
                        TextColor = ToastStyles.ToastStyleNeutral.TextColor;
                        CornerRadius = ToastStyles.ToastStyleNeutral.CornerRadius;
                        break;
                }
            }
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Horizontal;
            SetGravity(GravityFlags.CenterVertical);
            Padding = 15;
            Spacing = 10;
            // Weight 1 with width 0 lets the text take all the width the button leaves free.
            _textField = new BodyMTextField(Context) { LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1) };
            _button = new TertiarySmallDefaultButton(Context);
            _button.Click += OnButtonClicked;
            AddView(_textField);
            AddView(_button);
            // Set after _textField exists, because the State setter writes TextColor through it.
            State = ToastState.Neutral;
        }

        public Task Show()
        {
            // A second Show while visible does nothing, so no second frame is created.
            if (IsShown) return Task.CompletedTask;
            IsShown = true;
            _wrapper = new FrameLayout(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent),
                Tag = new DepthTag("Toast", Depth)
            };
            var margin = (int)Context.DpToPixels(20);
            var parameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, GravityFlags.Bottom);
            parameters.SetMargins(margin, margin, margin, margin);
            // An Android view can have only one parent, so the toast is detached from any earlier
            // parent before the frame takes it.
            this.RemoveViewFromParent();
            _wrapper.AddView(this, parameters);
            _wrapper.ShowInMainActivity(Depth);
            return Task.CompletedTask;
        }

        public Task Hide()
        {
            if (!IsShown) return Task.CompletedTask;
            IsShown = false;
            // Removing the frame from the activity and then detaching the toast leaves it free to
            // be re-parented by a later Show.
            _wrapper?.RemoveFromMainActivity();
            _wrapper?.RemoveView(this);
            _wrapper = null;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Has no animation of its own; it hides at once.
        /// </summary>
        public Task FadeAway() => Hide();

        /// <summary>
        /// Because this is async void, an exception that escaped would be rethrown on the UI
        /// thread's context, so it is caught and only written to debug output.
        /// </summary>
        private async void OnButtonClicked(object sender, EventArgs e)
        {
            if (ButtonClickedAction == null) return;
            try
            {
                await ButtonClickedAction();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
        }
    }
}
