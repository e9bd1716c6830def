/*
 * Holds a switch setting row and passes each switch change to the adapter's callback as the row's
 * adapter position and the new checked state. The adapter calls AddCheckedChangeListener on every
 * bind. OnCheckedChanged forwards the change, or flips the switch back when the row has no
 * position.
 */
using System;

using Android.Views;

using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Droid.Source.Extensions;

namespace MeltaVo.Droid.Source.Base.AppSettings.ViewHolders
{
    public class AppSettingItemViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Adapter callback; it receives the adapter position and the switch's new state.
        /// </summary>
        private Action<int, bool> mClickListener;
        
        public AppSettingItemViewHolder(View view, Action<int, bool> clickListener) : base(view)
        {
            TitleTextView = view.FindViewById<AppCompatTextView>(Resource.Id.app_setting_item_title);
            InfoTextView = view.FindViewById<AppCompatTextView>(Resource.Id.app_setting_item_info);
            Switch = view.FindViewById<SwitchCompat>(Resource.Id.switch1);
            mClickListener = clickListener;
        }

        public AppCompatTextView TitleTextView { get; private set; }
        public AppCompatTextView InfoTextView { get; private set; }
        public SwitchCompat Switch { get; private set; }

        public void AddCheckedChangeListener()
        {
            // Unsubscribing before subscribing leaves one handler per switch even after many
            // rebinds, so each change is reported once.
            Switch.CheckedChange -= OnCheckedChanged;
            Switch.CheckedChange += OnCheckedChanged;
        }

        private void OnCheckedChanged(object sender, global::Android.Widget.CompoundButton.CheckedChangeEventArgs e)
        {
            // With no adapter position the change cannot be reported, so the switch is flipped
            // back; the handler is detached during that flip so it is not handled again.
            if (AdapterPosition != RecyclerView.NoPosition)
                mClickListener(AdapterPosition, e.IsChecked);

            else
            {
                Switch.CheckedChange -= OnCheckedChanged;
                Switch.Checked = !Switch.Checked;
                Switch.CheckedChange += OnCheckedChanged;
            }
        }
    }
}
