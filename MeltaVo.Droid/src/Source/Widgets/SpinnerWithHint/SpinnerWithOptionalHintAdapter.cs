/*
 * Feeds a spinner from a list of strings and can show a hint text in the closed spinner. The
 * closed view and the drop-down rows come from one layout holding three text views, and each
 * method chooses which of them is visible. The constructor puts an empty placeholder item at
 * position 0 ahead of the given values, so value i sits at position i + 1. With UseHint on, the
 * placeholder is collapsed in the drop-down list and the hint view is used in the closed spinner.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using System.Collections.Generic;

namespace MeltaVo.Droid.Source.Widgets.SpinnerWithHint
{

    public class SpinnerWithOptionalHintAdapter : ArrayAdapter<string>
    {

        /// <summary>
        /// These are the ids of the three text views inside each row layout; the text view id is
        /// also the one ArrayAdapter fills with the item text.
        /// </summary>
        private int mSpinnerViewResourceID;
        private int mHintViewResourceID;
        private int mTextViewResourceID;
        private bool mUseHint;

        public SpinnerWithOptionalHintAdapter(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SpinnerWithOptionalHintAdapter(Context context, List<string> values)
            : this(context, values.ToArray())
        {

        }

        public SpinnerWithOptionalHintAdapter(Context context, List<string> values, int layoutResourceId, int spinnerViewID, int hintViewID, int textviewID)
            : this(context, values.ToArray(), layoutResourceId, spinnerViewID, hintViewID, textviewID)
        {

        }
        /// <summary>
        /// Uses the app's white drop-down layout and its three standard view ids.
        /// </summary>
        public SpinnerWithOptionalHintAdapter(Context context, string[] values)
            : this(context, values, Resource.Layout.spinner_drop_item_white, Resource.Id.spinner_view, Resource.Id.hint_view, Resource.Id.drop_down_view)
        {

        }

        public SpinnerWithOptionalHintAdapter(Context context, string[] values, int layoutResourceId, int spinnerViewID, int hintViewID, int textviewID)
            : base(context, layoutResourceId, textviewID, new List<string>())
        {
            // Example: values ["A", "B"] give items ["", "A", "B"]. The placeholder is added
            // whatever UseHint is, and stays until UseHint is set to false.
            Insert(string.Empty, 0);


            for (int i = 0; i < values.Length; i++)
            {
                Insert(values[i], i + 1);
            }

            mSpinnerViewResourceID = spinnerViewID;
            mHintViewResourceID = hintViewID;
            mTextViewResourceID = textviewID;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The closed view is built through the drop-down path so it gets the same layout with
            // the item text filled in. The item text view is then hidden and its text copied to
            // the spinner view.
            var view = base.GetDropDownView(position, convertView, parent);
            var dpTextView = FindDropDownView(view);
            if (dpTextView != null)
            {
                dpTextView.Visibility = ViewStates.Gone;
                var spinnerView = FindSpinnerView(view);
                if (spinnerView != null)
                {
                    // With UseHint on and a non-empty HintText, the hint is shown in place of the
                    // item text for any position. With UseHint on and no hint text, neither branch
                    // runs, and visibilities stay as inflated or recycled.
                    if (UseHint && !string.IsNullOrEmpty(HintText))
                    {
                        spinnerView.Visibility = ViewStates.Invisible;
                        var hintView = FindHintView(view);
                        if (hintView != null)
                        {
                            hintView.Text = HintText;
                            hintView.Visibility = ViewStates.Visible;
                        }
                    }
                    if (!UseHint)
                    {

                        var hintView = FindHintView(view);
                        if (hintView != null)
                        {
                            hintView.Visibility = ViewStates.Invisible;
                        }
                        spinnerView.Visibility = ViewStates.Visible;
                    }
                    spinnerView.Text = dpTextView.Text;
                }
            }
            return view;
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            // A recycled collapsed placeholder row is not reused for a real entry.
            if (!(UseHint && position == 0) && FindDropDownView(convertView)?.Visibility == ViewStates.Gone)
            {
                // Without this, the zero height and Gone state set on the placeholder row below
                // would carry over into the recycled row; a null convertView makes the base
                // adapter inflate a fresh one.
                convertView = null;
            }
            var view = base.GetDropDownView(position, convertView, parent);

            var spinnerView = FindSpinnerView(view);
            if (spinnerView != null)
            {
                // Drop-down rows show only the item text view; the spinner and hint views belong
                // to the closed spinner.
                spinnerView.Visibility = ViewStates.Gone;
            }

            var hintView = FindHintView(view);
            if (hintView != null)
            {
                hintView.Visibility = ViewStates.Gone;
            }

            var dpView = FindDropDownView(view);
            if (dpView != null)
            {
                dpView.Visibility = ViewStates.Visible;
                if (UseHint && position == 0)
                {
                    // The placeholder row is collapsed to zero height with no text, so it does not
                    // appear as a choice in the list.
                    dpView.SetHeight(0);
                    dpView.Text = string.Empty;
                    dpView.Visibility = ViewStates.Gone;
                }
            }

            return view;
        }


        AppCompatTextView FindSpinnerView(View view)
        {
            // Each finder returns null when the view is null, lacks the id, or is not an
            // AppCompatTextView, and callers check for null before use.
            return view?.FindViewById(mSpinnerViewResourceID) as AppCompatTextView;
        }

        AppCompatTextView FindHintView(View view)
        {
            return view?.FindViewById(mHintViewResourceID) as AppCompatTextView;
        }

        AppCompatTextView FindDropDownView(View view)
        {
            return view?.FindViewById(mTextViewResourceID) as AppCompatTextView;
        }

        public bool UseHint
        {
            get
            {
                return mUseHint;
            }
            set
            {
                mUseHint = value;
                if (!value)
                {
                    // Removes the first item equal to the empty string, normally the placeholder
                    // at position 0, and the values then shift down one position. Only the
                    // constructor inserts the placeholder, so setting UseHint back to true does
                    // not restore it.
                    this.Remove(string.Empty);
                }
            }
        }

        public string HintText { get; set; }

    }
}
