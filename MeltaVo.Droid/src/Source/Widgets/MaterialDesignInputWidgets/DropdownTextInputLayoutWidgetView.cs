/*
 * Shows a spinner inside the Material input row so it looks like the other text inputs. The
 * spinner layout is inflated into the same FrameLayout that holds the TextInputLayout, and the
 * edit text is made non-focusable. When the spinner is toggled, it is briefly made focusable and
 * given focus. Its focus changes drive SetFocusedStyle, so the label and underline highlight while
 * the list is open. A second attribute pass, after the base constructor, reads the dropdown style,
 * and callers configure entries through the Spinner property.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Droid.Source.Controls;
using Color = Android.Graphics.Color;

namespace MeltaVo.Droid.Source.Widgets.MaterialDesignInputWidgets
{
    /// <summary>
    /// <para>A widget for a standard Material Design Input field with a dropdown option list.</para>
    /// <para>Transforms a <see cref="SpinnerWithToggleEvent"/> object into a Material Design input field.</para>
    /// <para>Requires a list of items to get the entries from for the underlying SpinnerWithToggleEvent / Adapter</para>
    /// </summary>
    public class DropdownTextInputLayoutWidgetView : AbstractTextInputLayoutWidgetView
    {
        /*
         * Variables
         */

        #region Variables

        private FrameLayout mInputWrapper = null;
        private FrameLayout mDropdownWrapper = null;

        /// <summary>
        /// Read from the dropdown styleable; InputWrapperDropdownStyle when the attribute is unset.
        /// </summary>
        private int mDropdownStyle = 0;
        private SpinnerWithToggleEvent mDropdownView;
        private ImageView mDropdownArrow;

        #endregion

        /*
         * Lifetime
         */

        #region Lifetime

        public DropdownTextInputLayoutWidgetView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public DropdownTextInputLayoutWidgetView(Context context) : this(context, null) { }
        /// <summary>
        /// Defaults to materialDesignSpinnerStyle instead of the input style used by the other
        /// widgets.
        /// </summary>
        public DropdownTextInputLayoutWidgetView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.materialDesignSpinnerStyle) { }


        public DropdownTextInputLayoutWidgetView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // Runs after the base constructor has created the label and input views, so only
            // dropdown-specific attributes are read here.
            GetAttributes(context, attrs, defStyle);
            BuildView();
        }

        private void BuildView()
        {
            AddView(TitleLabel);

            mInputWrapper = new FrameLayout(Context);
            mInputWrapper.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            // The TextInputLayout goes in first and the inflated spinner after it, so the spinner
            // is drawn above it in the FrameLayout.
            mInputWrapper.AddView(TextInputLayout);
            // Redirect focus to the dropdown when the textview is clicked
            EditText.Focusable = false;

            InflateSpinnerFromAxml(mInputWrapper);
            mDropdownView.FocusChange += DropdownViewFocusChanged;
            mDropdownView.Toggled += OnTriggered;

            AddView(mInputWrapper);
        }

        private void InflateSpinnerFromAxml(ViewGroup parent)
        {
            // With attachToRoot true, Inflate returns the parent passed in. So mDropdownWrapper is
            // mInputWrapper itself, and both lookups search it.
            mDropdownWrapper = (FrameLayout)LayoutInflater.From(Context).Inflate(Resource.Layout.M_TextInputLayoutWidget_Dropdown, parent, true);
            mDropdownView = mDropdownWrapper.FindViewById<SpinnerWithToggleEvent>(Resource.Id.M_TextInputLayoutWidget_Dropdown_Spinner);
            mDropdownArrow = mDropdownWrapper.FindViewById<ImageView>(Resource.Id.M_TextInputLayoutWidget_Dropdown_Arrow);
        }

        private void DropdownViewFocusChanged(object sender, View.FocusChangeEventArgs e)
        {
            SetFocusedStyle(e.HasFocus);
        }

        private void GetAttributes(Context context, IAttributeSet attrs, int defStyle)
        {
            TypedArray attrArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.DropdownTextInputLayoutWidgetView, defStyle, DefaultStyle);
            mDropdownStyle = attrArray.GetResourceId(Resource.Styleable.DropdownTextInputLayoutWidgetView_InputDropdownStyle, Resource.Style.InputWrapperDropdownStyle);
            attrArray.Recycle();
        }

        private void OnTriggered(object sender, EventArgs e)
        {
            // The spinner is focusable in touch mode only long enough for RequestFocus to succeed.
            // That fires the focus listener, so the row takes its focused colors.
            mDropdownView.FocusableInTouchMode = true;
            mDropdownView.RequestFocus();
            mDropdownView.FocusableInTouchMode = false;
        }

        #endregion

        /*
         * Properties
         */

        #region Properties
        public AppCompatSpinner Spinner { get { return mDropdownView; } }
        #endregion
    }
}
