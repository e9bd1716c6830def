/*
 * Turns the input row into a tappable field that runs an action instead of accepting typed text. A
 * transparent, clickable view is stacked over the TextInputLayout inside a FrameLayout, so taps
 * reach the overlay instead of the edit text. A tap briefly gives the overlay focus so the focused
 * styling shows, then runs ClickAction. The overlay's focus changes drive SetFocusedStyle, and
 * Enabled is forwarded to it so a disabled widget ignores taps.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace MeltaVo.Droid.Source.Widgets.MaterialDesignInputWidgets
{
    public class ActionTextInputLayoutWidgetView : AbstractTextInputLayoutWidgetView
    {
        private FrameLayout mInputWrapper = null;
        private View mClickableView = null;
        private Action mClickAction = null;

        #region Lifetime

        public ActionTextInputLayoutWidgetView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public ActionTextInputLayoutWidgetView(Context context) : this(context, null) { }
        public ActionTextInputLayoutWidgetView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.materialDesignInputStyle) { }


        public ActionTextInputLayoutWidgetView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            BuildView();
        }

        private void BuildView()
        {
            AddView(TitleLabel);

            mInputWrapper = new FrameLayout(Context);
            mInputWrapper.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            mInputWrapper.AddView(TextInputLayout);

            // The overlay is added after the TextInputLayout, so it is drawn on top and gets
            // touches first. MatchParent makes it cover the whole input area.
            mClickableView = new View(Context);
            mClickableView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            mClickableView.Clickable = true;
            mClickableView.Click += OnTriggered;
            mInputWrapper.AddView(mClickableView);

            mClickableView.FocusChange += OnTriggerFocusChanged;

            AddView(mInputWrapper);
        }

        private void OnTriggerFocusChanged(object sender, View.FocusChangeEventArgs e)
        {
            SetFocusedStyle(e.HasFocus);
        }

        protected override void OnFocusChanged(bool gainFocus, [GeneratedEnum] FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            base.OnFocusChanged(gainFocus, direction, previouslyFocusedRect);
        }

        private void OnTriggered(object sender, EventArgs e)
        {
            // In touch mode, a view can take focus only if it is focusable in touch mode. The flag
            // is on just long enough for RequestFocus to succeed; turning it off afterwards keeps
            // later taps arriving as clicks rather than focus requests.
            mClickableView.FocusableInTouchMode = true;
            mClickableView.RequestFocus();
            mClickAction?.Invoke();
            mClickableView.FocusableInTouchMode = false;
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                // The overlay exists only after BuildView, so a set made before then affects just
                // this container.
                if (mClickableView != null)
                {
                    mClickableView.Enabled = value;
                }
            }
        }


        #endregion

        #region Property

        /// <summary>
        /// Invoked on each tap. When it is null, a tap only moves focus.
        /// </summary>
        public Action ClickAction { get { return mClickAction; } set { mClickAction = value; } }

        #endregion
    }
}
