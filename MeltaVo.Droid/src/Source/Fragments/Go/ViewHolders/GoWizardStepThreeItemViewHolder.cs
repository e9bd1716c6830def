/*
 * Binds one card of the third wizard step, where the user picks an experience level and writes a
 * motivation for one job option. The constructor builds the experience dropdown from the view
 * model's experience descriptions with a leading hint, fills labels and hints, and hooks the input
 * events; Dispose unhooks them. SetJobOptionIndex points the card at one entry of JobItems and
 * restores its saved values. After that, each experience pick or motivation edit is written into
 * that entry and passed to UpdateJobOption. Tapping the card or focusing the dropdown hides the
 * keyboard.
 */
using System;
using System.Collections.Generic;
using Android.Text;
using Android.Util;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Card;
using Google.Android.Material.TextField;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.SubViewModels.GoJob.Wizard;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Widgets.MaterialDesignInputWidgets;
using MeltaVo.Droid.Source.Widgets.SpinnerWithHint;
using Microsoft.Extensions.Logging;
using View = Android.Views.View;

namespace MeltaVo.Droid.Source.Fragments.Go.ViewHolders
{
    public class GoWizardStepThreeItemViewHolder : RecyclerView.ViewHolder
    {
        private SpinnerWithOptionalHintAdapter _spinnerAdapter;
        private DropdownTextInputLayoutWidgetView _dropdownExperience;
        private TextInputEditText _textInputEditTextMotivation;
        private GoWizardStepThreeSubViewModel _viewModel;
        private TextView _textViewCardTitle;
        /// <summary>
        /// Index into _viewModel.JobItems of the option this card edits. SetJobOptionIndex sets it,
        /// and both input handlers use it.
        /// </summary>
        private int _jobOptionIndex;
        /// <summary>
        /// Descriptions in the same order as GoFormData.Experiences, so a list index is also an
        /// index into Experiences.
        /// </summary>
        private List<string> _selectedItems;
        private View _itemView;

        public GoWizardStepThreeItemViewHolder(View itemView, GoWizardStepThreeSubViewModel viewModel) : base(itemView)
        {
            _viewModel = viewModel;
            _itemView = itemView;

            _textViewCardTitle = itemView.FindViewById<TextView>(Resource.Id.textViewCardTitle);
            _dropdownExperience = itemView.FindViewById<DropdownTextInputLayoutWidgetView>(Resource.Id.dropdown_experience);
            _dropdownExperience.EditText.SetTextSize(ComplexUnitType.Px, _itemView.Resources.GetDimensionPixelSize(Resource.Dimension.lanvevex_text_size_regular));
            _dropdownExperience.TitleLabel.SetTextSize(ComplexUnitType.Sp, 12);
            _selectedItems = new List<string>();

            // With no experiences, the dropdown offers only the hint.
            if (_viewModel.GoFormData.Experiences != null)
            {
                foreach (var experience in _viewModel.GoFormData.Experiences)
                {
                    _selectedItems.Add(experience.Description);
                }
            }

            // OnExperienceChanged treats position 0 as the hint while UseHint is on, and reads the
            // item at the position minus one.
            _spinnerAdapter = new SpinnerWithOptionalHintAdapter(_itemView.Context, _selectedItems, Resource.Layout.text_view_regular, Resource.Id.item, Resource.Id.item_hint, Resource.Id.item_container)
            {
                UseHint = true,
                HintText = _viewModel.HintExperience
            };

            _dropdownExperience.Spinner.Adapter = _spinnerAdapter;
            _dropdownExperience.TitleText = _viewModel.TitleExperience;

            var textViewMotivationLabel = _itemView.FindViewById<TextView>(Resource.Id.motivation_label_textview);
            textViewMotivationLabel.Text = _viewModel.TitleMotivation;
            _textInputEditTextMotivation = _itemView.FindViewById<TextInputEditText>(Resource.Id.motivation_textinputedittext);
            _textInputEditTextMotivation.Hint = _viewModel.HintMotivation;

            _dropdownExperience.Spinner.ItemSelected += OnExperienceChanged;
            _dropdownExperience.Spinner.FocusChange += OnSpinnerFocusChanged;
            _textInputEditTextMotivation.TextChanged += OnMotivationTextChanged;

            _itemView.Click += OnBackgroundClicked;
        }

        /// <summary>
        /// Removes the handlers attached in the constructor so the views stop calling back into
        /// this holder.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _dropdownExperience.Spinner.ItemSelected -= OnExperienceChanged;
                _dropdownExperience.Spinner.FocusChange -= OnSpinnerFocusChanged;
                _textInputEditTextMotivation.TextChanged -= OnMotivationTextChanged;
                _itemView.Click -= OnBackgroundClicked;
            }
        }

        public void SetJobOptionIndex(int index)
        {
            _jobOptionIndex = index;
            // The index must lie within JobItems. A null entry returns early, leaving the card
            // with whatever it showed before.
            var jobOption = _viewModel.JobItems[index];
            if (jobOption == null)
            {
                return;
            }

            // The title is the view model's prefix, a space, then the job description.
            _textViewCardTitle.Text = string.Format(_viewModel.PrefixTitleCard + " {0}", jobOption.Description);
            if (!string.IsNullOrEmpty(jobOption.SelectedExperienceCode))
            {
                // Searches Experiences for the saved code; once the hint is off, the match index
                // equals the dropdown position. If no code matches, the dropdown is left
                // unchanged.
                for (var i = 0; i < _viewModel.GoFormData.Experiences.Count; i++)
                {
                    if (_viewModel.GoFormData.Experiences[i].Code.Equals(jobOption.SelectedExperienceCode))
                    {
                        _spinnerAdapter.UseHint = false;
                        _dropdownExperience.Spinner.SetSelection(i);
                        break;
                    }
                }
            }
            else
            {
                // With no saved experience, the hint is turned back on and shown at position 0,
                // replacing any choice left from an option bound earlier.
                _spinnerAdapter.UseHint = true;
                _dropdownExperience.Spinner.SetSelection(0);
                _spinnerAdapter.HintText = _viewModel.HintExperience;
                _spinnerAdapter.NotifyDataSetChanged();
            }

            if (!string.IsNullOrEmpty(jobOption.Motivation))
            {
                // Setting Text raises TextChanged, which writes the same text back to the job
                // option. _jobOptionIndex is assigned first so that write targets this option.
                _textInputEditTextMotivation.Text = jobOption.Motivation;
            }
            else
            {
                // Cleared explicitly so text from an option bound earlier does not stay in the
                // field.
                _textInputEditTextMotivation.Text = string.Empty;
            }
        }

        private void HideKeyboard(View view)
        {
            if (view != null)
                KeyboardUtilities.HideKeyboard(view, _itemView.Context);
        }

        private void OnBackgroundClicked(object sender, EventArgs e)
        {
            HideKeyboard((View) sender);
        }

        private void OnSpinnerFocusChanged(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                HideKeyboard((View) sender);
            }
        }

        private void OnExperienceChanged(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var useHint = _spinnerAdapter.UseHint;
            // Example with the hint on: position 0 is ignored. Picking position 2 turns the hint
            // off, reads item 1, and reselects position 1, so the same description stays shown
            // after the list shifts.
            if (useHint && e.Position == 0)
            {
                // First position is the hint
                return;
            }

            if (useHint)
            {
                _spinnerAdapter.UseHint = false;
            }

            var description = _spinnerAdapter.GetItem(e.Position - (useHint ? 1 : 0));
            if (useHint)
            {
                _dropdownExperience.Spinner.SetSelection(e.Position - 1);
            }

            if (!string.IsNullOrEmpty(description))
            {
                // A description with no matching experience, or a match with an empty code, leaves
                // the job option unchanged.
                var experienceCode = GetExperienceCodeForDescription(description);
                if (string.IsNullOrEmpty(experienceCode))
                {
                    return;
                }

                if (_viewModel.JobItems.Count <= _jobOptionIndex)
                {
                    // Avoids errors while the viewmodel is painting
                    return;
                }

                var jobItem = _viewModel.JobItems[_jobOptionIndex];
                jobItem.SelectedExperienceCode = experienceCode;
                // The job item is changed in place and then passed to UpdateJobOption.
                _viewModel.UpdateJobOption(jobItem);
            }
        }

        private void OnMotivationTextChanged(object sender, TextChangedEventArgs e)
        {
            if (_viewModel.JobItems.Count <= _jobOptionIndex)
            {
                // Avoids errors while the viewmodel is painting
                return;
            }

            var jobItem = _viewModel.JobItems[_jobOptionIndex];
            // Runs on every text change and stores the whole current text, not just the change.
            jobItem.Motivation = e.Text.ToString();
            _viewModel.UpdateJobOption(jobItem);
        }

        /// <summary>
        /// Returns the code of the first experience whose description matches exactly, or null for
        /// an empty input or no match. Duplicate descriptions resolve to the first one.
        /// </summary>
        private string GetExperienceCodeForDescription(string experienceDescription)
        {
            if (!string.IsNullOrEmpty(experienceDescription))
            {
                var experienceList = _viewModel?.GoFormData?.Experiences;
                foreach (var experience in experienceList)
                {
                    if (experience.Description.Equals(experienceDescription))
                    {
                        return experience.Code;
                    }
                }
            }

            return null;
        }
    }
}
