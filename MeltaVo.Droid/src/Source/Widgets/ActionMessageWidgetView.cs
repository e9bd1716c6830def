/*
 * Extends a message widget with a centered horizontal row of up to two themed buttons, one
 * negative and one positive, each bound to a caller-supplied action. The button styles are read
 * from XML attributes in the constructor, and the row is then built from them and inserted into
 * the base view's ContentWrapper. The row and both buttons start hidden. Set*Option calls replace
 * any earlier handler and show the row, and Remove* calls detach the handler and hide the button.
 */
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using System;

namespace MeltaVo.Droid.Source.Widgets
{
    public class ActionMessageWidgetView : MessageWidgetView
    {
        public ActionMessageWidgetView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }

        public ActionMessageWidgetView(Context context) : this(context, null) { }

        public ActionMessageWidgetView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.actionMessageViewStyle) { }

        public ActionMessageWidgetView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // Runs after the base constructor so that ContentWrapper and DefaultStyle are
            // available when the button row is built.
            LoadActionAttributes(context, attrs, defStyle);
        }

        private void LoadActionAttributes(Context context, IAttributeSet attrs, int defStyle)
        {
            // DefaultStyle is passed as the default style resource, so its values apply when
            // neither the XML nor the theme attribute supplies them.
            TypedArray a = context.ObtainStyledAttributes(attrs, Resource.Styleable.ActionMessageWidgetView, defStyle, DefaultStyle);

            // If the attribute is absent, the built-in positive and negative button styles are
            // used instead.
            PositiveButtonStyle = a.GetResourceId(Resource.Styleable.ActionMessageWidgetView_positiveButtonStyle, Resource.Style.ActionMessageWidgetViewPositiveButton);
            NegativeButtonStyle = a.GetResourceId(Resource.Styleable.ActionMessageWidgetView_negativeButtonStyle, Resource.Style.ActionMessageWidgetViewNegativeButton);

            // Both styles have already been read into properties, since the TypedArray must not be
            // used after Recycle.
            a.Recycle();

            // This must follow the style reads, because the button constructors wrap the context
            // with these style ids.
            AddButtons(Context);
        }

        protected override int DefaultStyle => Resource.Style.ActionMessageWidgetView;

        private void AddButtons(Context context)
        {
            mButtonLayout = new LinearLayout(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                Orientation = global::Android.Widget.Orientation.Horizontal,
                Visibility = ViewStates.Gone
            };

            mButtonLayout.SetGravity(GravityFlags.CenterHorizontal);

            // Wrapping the context in a ContextThemeWrapper applies the style resource as the
            // button's theme. The negative button is added first, so it sits to the left of the
            // positive one.
            mNegativeButton = new AppCompatButton(new ContextThemeWrapper(Context, NegativeButtonStyle), null, 0)
            {
                Visibility = ViewStates.Gone
            };
            mButtonLayout.AddView(mNegativeButton);

            mPositiveButton = new AppCompatButton(new ContextThemeWrapper(Context, PositiveButtonStyle), null, 0)
            {
                Visibility = ViewStates.Gone
            };
            mButtonLayout.AddView(mPositiveButton);
            // This inserts the row before the wrapper's current last child. For example, with
            // three children the index is 2, and the old last child moves to index 3.
            ContentWrapper.AddView(mButtonLayout, ContentWrapper.ChildCount - 1);
        }

        public int PositiveButtonStyle
        {
            get;
            private set;
        }

        public int NegativeButtonStyle
        {
            get;
            private set;
        }

        public void RemoveAllOptions()
        {
            RemovePositiveOption();
            RemoveNegativeOption();
            // Invisible keeps the row's space in the layout, whereas the Gone state set at
            // construction gives it no space.
            mButtonLayout.Visibility = ViewStates.Invisible;
        }

        public void SetPositiveOption(string title, Action action)
        {
            mPositiveButton.Text = title;

            // Removing the previous handler means a click runs only the latest action. Calling
            // this twice replaces the first action rather than adding a second.
            if (mPositiveButtonClickHandler != null)
            {
                mPositiveButton.Click -= mPositiveButtonClickHandler;
            }

            // The handler is stored so it can be detached later. A null action throws only when
            // the button is clicked.
            mPositiveButtonClickHandler = (s, e) => action();
            mPositiveButton.Click += mPositiveButtonClickHandler;

            mPositiveButton.Visibility = ViewStates.Visible;
            mButtonLayout.Visibility = ViewStates.Visible;
        }

        public void RemovePositiveOption()
        {
            if (mPositiveButtonClickHandler != null)
            {
                mPositiveButton.Click -= mPositiveButtonClickHandler;
            }

            // Only the button is hidden, so the row stays visible even after both options are
            // removed one at a time.
            mPositiveButton.Visibility = ViewStates.Gone;
        }

        private LinearLayout mButtonLayout;
        private AppCompatButton mPositiveButton;
        /// <summary>
        /// This is null until the first SetPositiveOption call. Removing the option detaches the
        /// handler but does not clear this field.
        /// </summary>
        private EventHandler mPositiveButtonClickHandler;
        private AppCompatButton mNegativeButton;
        private EventHandler mNegativeButtonClickHandler;

        public void SetNegativeOption(string title, Action action)
        {
            mNegativeButton.Text = title;

            if (mNegativeButtonClickHandler != null)
            {
                mNegativeButton.Click -= mNegativeButtonClickHandler;
            }

            mNegativeButtonClickHandler = (s, e) => action();
            mNegativeButton.Click += mNegativeButtonClickHandler;

            mNegativeButton.Visibility = ViewStates.Visible;
            mButtonLayout.Visibility = ViewStates.Visible;
        }

        public void RemoveNegativeOption()
        {
            if (mNegativeButtonClickHandler != null)
            {
                mNegativeButton.Click -= mNegativeButtonClickHandler;
            }

            mNegativeButton.Visibility = ViewStates.Gone;
        }

    }
}
