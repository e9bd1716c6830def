/*
 * Holds a checkbox setting row and passes each toggle to the adapter's callback as the row's
 * adapter position and the new checked state. The adapter calls AddCheckedChangeListener on every
 * bind. OnCheckedChanged either forwards the change or reverts the box when the row has no
 * position.
 */
using System;

using Android.Views;

using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Droid.Source.Extensions;

namespace MeltaVo.Droid.Source.Base.AppSettings.ViewHolders
{
    public class AppSettingCheckboxItemViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Adapter callback; it receives the adapter position and the new checked state.
        /// </summary>
        private Action<int, bool> mClickListener;

        public AppSettingCheckboxItemViewHolder(View view, Action<int, bool> clickListener) : base(view)
        {
            TitleTextView = view.FindViewById<AppCompatTextView>(Resource.Id.app_setting_checkbox_title);
            InfoTextView = view.FindViewById<AppCompatTextView>(Resource.Id.app_setting_checkbox_info);
            Checkbox = view.FindViewById<AppCompatCheckBox>(Resource.Id.checkbox);
            mClickListener = clickListener;
        }

        public AppCompatTextView TitleTextView { get; private set; }
        public AppCompatTextView InfoTextView { get; private set; }
        public AppCompatCheckBox Checkbox { get; private set; }

        public void AddCheckedChangeListener()
        {
            // Unsubscribing first keeps repeated binds of a recycled holder from stacking
            // handlers, which would report one toggle several times.
            Checkbox.CheckedChange -= OnCheckedChanged;
            Checkbox.CheckedChange += OnCheckedChanged;
        }

        private void OnCheckedChanged(object sender, global::Android.Widget.CompoundButton.CheckedChangeEventArgs e)
        {
            // With no adapter position the change cannot be reported, so the box is flipped back;
            // the handler is detached during that flip so it is not raised again.
            if (AdapterPosition != RecyclerView.NoPosition)
                mClickListener(AdapterPosition, e.IsChecked);

            else
            {
                Checkbox.CheckedChange -= OnCheckedChanged;
                Checkbox.Checked = !Checkbox.Checked;
                Checkbox.CheckedChange += OnCheckedChanged;
            }
        }
    }
}
