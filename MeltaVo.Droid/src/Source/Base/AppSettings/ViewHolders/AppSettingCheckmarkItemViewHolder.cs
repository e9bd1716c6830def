/*
 * Handles a checkmark setting row where a tap on the click layout flips the checkmark's visibility
 * and reports the new state. The tap is posted through a Handler with a delay of RippleDuration
 * when the layout background is a RippleDrawable, so the ripple can show first, and with no delay
 * otherwise. The on state is kept only as the checkmark's visibility.
 */
using System;

using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Droid.Extensions;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;

namespace MeltaVo.Droid.Source.Base.AppSettings.ViewHolders
{
    public class AppSettingCheckmarkItemViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Milliseconds, as passed to PostDelayed.
        /// </summary>
        const int RippleDuration = 200;

        private RelativeLayout mClickLayout;
        private Action<int, bool> mClickListener;
        /// <summary>
        /// Created on the first tap; the parameterless constructor ties it to the current thread's
        /// looper, so the posted work runs on the UI thread the click came from.
        /// </summary>
        private Handler mHandler;

        public AppSettingCheckmarkItemViewHolder(View view, Action<int, bool> clickListener) : base(view)
        {
            TitleTextView = view.FindViewById<AppCompatTextView>(Resource.Id.app_setting_checkmark_title);
            Checkmark = view.FindViewById<CheckView>(Resource.Id.checkmarkview);
            mClickListener = clickListener;
            mClickLayout = view.FindViewById<RelativeLayout>(Resource.Id.click_layout);
        }

        public AppCompatTextView TitleTextView { get; private set; }
        public CheckView Checkmark { get; private set; }

        public void AddCheckedChangeListener()
        {
            // Remove-then-add keeps a single click subscription across rebinds.
            mClickLayout.Click -= ItemClicked;
            mClickLayout.Click += ItemClicked;
        }

        private void ItemClicked(object sender, EventArgs e)
        {
            if (mHandler == null)
            {
                mHandler = new Handler();
            }

            var rippleDrawable = mClickLayout.Background as Android.Graphics.Drawables.RippleDrawable;

            var rippleDelay = rippleDrawable != null ? RippleDuration : 0;

            mHandler.PostDelayed(() =>
            {
                if (mClickListener != null)
                {
                    // The position is checked when the delayed work runs, so a row that lost its
                    // position during the ripple is skipped.
                    if (AdapterPosition != RecyclerView.NoPosition)
                    {
                        // The visibility is flipped first, and the resulting visibility is
                        // reported as on or off.
                        Checkmark.Visibility = Checkmark.Visibility == ViewStates.Visible ? ViewStates.Invisible : ViewStates.Visible;
                        mClickListener(AdapterPosition, Checkmark.Visibility == ViewStates.Visible);
                    }
                }
            }, rippleDelay);

        }
    }
}
