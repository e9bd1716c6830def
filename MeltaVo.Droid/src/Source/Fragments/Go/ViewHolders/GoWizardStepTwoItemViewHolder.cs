/*
 * Shows one selectable job row of the second wizard step: a checkbox with a label and a detail
 * line, bound to a GoSelectValue. Assigning Item fills the views. Any checkbox change, whether
 * tapped directly or through its container, writes the state into the item and passes the item to
 * the callback supplied by the adapter.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Core.Model.GoRegistration;
using Microsoft.Extensions.Logging;

namespace MeltaVo.Droid.Source.Fragments.Go.ViewHolders
{
    public class GoWizardStepTwoItemViewHolder : RecyclerView.ViewHolder
    {
        private ViewGroup _mainView;
        private GoSelectValue _item;
        private Context _context;
        private AppCompatCheckBox _checkBox;
        private TextView _labelTextView;
        private TextView _descriptionTextView;
        private LinearLayout _checkBoxWrapper;
        private Action<GoSelectValue> _jobtypeClicked;

        public GoWizardStepTwoItemViewHolder(Android.Views.View view, Context context, Action<GoSelectValue> jobtypeClicked) : base(view)
        {
            _context = context;
            _mainView = (ViewGroup) view;
            _jobtypeClicked = jobtypeClicked;
            FindAllViews();
        }

        public GoSelectValue Item
        {
            get => _item;
            set
            {
                // _item is stored before UpdateView because setting the checkbox there can raise
                // CheckedChange, and that handler reads _item.
                _item = value;
                UpdateView(_item);
            }
        }

        private void FindAllViews()
        {
            _checkBox = _mainView.FindViewById<AppCompatCheckBox>(Resource.Id.checkbox);
            _labelTextView = _mainView.FindViewById<TextView>(Resource.Id.checkbox_description);
            _descriptionTextView = _mainView.FindViewById<TextView>(Resource.Id.checkbox_detail);
            _checkBoxWrapper = _mainView.FindViewById<LinearLayout>(Resource.Id.checkbox_container);
            _checkBoxWrapper.Clickable = true;
            // A tap on the container flips the box, which then goes through OnCheckedChanged like
            // a direct tap.
            _checkBoxWrapper.Click += (sender, e) =>
            {
                CheckBoxSelected(sender, _checkBox);
            };
            _checkBox.CheckedChange += OnCheckedChanged;
        }

        private void UpdateView(GoSelectValue item)
        {
            // A null item leaves the views showing their earlier content.
            if (item == null)
            {
                return;
            }

            _labelTextView.Text = item.Description;
            _descriptionTextView.Text = item.Subtitle;
            _checkBox.Checked = item.Selected;
        }

        private void CheckBoxSelected(object sender, AppCompatCheckBox checkboxView)
        {
            checkboxView.Checked = !checkboxView.Checked;
        }

        private void OnCheckedChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // The bound item is updated first, so the callback sees the new state on the object it
            // receives.
            _item.Selected = e.IsChecked;
            _jobtypeClicked(_item);
        }
    }
}
