/*
 * Drives the second wizard step, where the user picks job options held in a GoFormData supplied
 * through UpdateMetaData. UpdateMetaData must be called before any command runs, because every
 * handler walks GoFormData.JobOptions. Toggling an item runs CheckButtonState, which enables the
 * next button when at least one option is selected. Moving forward clears details of unselected
 * options, sends an analytics click labelled with the chosen options, publishes the form data on
 * the messenger and raises IsFinished. Moving back sends its own click and publishes the data
 * unchanged before raising GoBack.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.Utils;
using MileFen.Core.Utils;

namespace MeltaVo.Core.ViewModels.Go.Wizard
{
    public class GoWizardStepTwoSubViewModel : SubViewModels.BaseSubViewModel, IMvxWizardSubViewModel
    {
        public const string AnalyticsComponentName = "gowizardsteptwo";

        private const string AnalyticsControlTypeButton = "button";
        private const string AnalyticsControlTypeCheckbox = "checkbox";

        private const string AnalyticsActionTypeClick = "click";

        private const string AnalyticsFunctionalityNextStep = "next";

        private const string AnalyticsFunctionalityPreviousStep = "previous";

        public string TitleText => Text.Get("go.wizard.steptwo.title.text");

        public string BodyText => Text.Get("go.wizard.steptwo.body.text");

        public string NextButtonText => Text.Get("go.wizard.steptwo.next.button.text");

        public string PreviousButtonText => Text.Get("go.wizard.steptwo.previous.button.text");

        private bool _buttonEnabled;

        private GoFormData _formData;

        /// <summary>
        /// Returns true unconditionally, so whether the user may advance is expressed only through
        /// ButtonEnabled.
        /// </summary>
        public bool IsValid => true;

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public bool ButtonEnabled
        {
            get
            {
                return this._buttonEnabled;
            }

            set
            {
                this._buttonEnabled = value;
                RaisePropertyChanged(() => ButtonEnabled);
            }
        }

        public GoFormData GoFormData
        {
            get
            {
                return this._formData;
            }

            set
            {
                this._formData = value;
                RaisePropertyChanged(() => GoFormData);
            }
        }

        /// <summary>
        /// A new command instance is built each time this property is read.
        /// </summary>
        public IMvxAsyncCommand NextPageCommand => new MvxAsyncCommand(async () => await OpenNextPage());

        public IMvxAsyncCommand PreviousPageCommand => new MvxAsyncCommand(async () => await OpenPreviousPage());

        public IMvxAsyncCommand ItemSelectedCommand => MvxUtils.CreateAsyncCommand(CheckButtonState);

        public void UpdateMetaData(GoFormData goFormData)
        {
            GoFormData = goFormData;
        }

        private async Task OpenNextPage()
        {
            // Runs first so that the analytics label and the published form data no longer carry a
            // Motivation or experience code for options the user unticked.
            CheckJobOptionDeselected();
            var joboptions = new StringBuilder();
            // Each selected Description is followed by a space, so options A and B give the label
            // "A B " with a trailing space, and no selection gives an empty label.
            foreach (var item in GoFormData.JobOptions)
            {
                if (item.Selected)
                {
                    joboptions.Append(item.Description + " ");
                }
            }

            // Joins to gowizardsteptwo.button.next.click.
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityNextStep, AnalyticsActionTypeClick);
            await AnalyticsService.SendAsync(analyticsKey, new AnalyticsOverrideDictionary()
            {
                { "override.label", joboptions.ToString() }
            });

            var messenger = DependencyUtils.Resolve<IMvxMessenger>();
            // If resolving the messenger yields null, the publish is skipped, but the step still
            // finishes.
            messenger?.Publish(new GoFormDataChangedMessage(this, this._formData));

            RaiseIsFinished();
        }

        private async Task OpenPreviousPage()
        {
            // Joins to gowizardsteptwo.button.previous.click and is sent without an override
            // label.
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityPreviousStep, AnalyticsActionTypeClick);
            await AnalyticsService.SendAsync(analyticsKey);

            var messenger = DependencyUtils.Resolve<IMvxMessenger>();
            // Unlike the forward path, unselected options are not cleared before publishing.
            messenger?.Publish(new GoFormDataChangedMessage(this, this._formData));

            RaiseGoBack();
        }

        private void CheckJobOptionDeselected()
        {
            foreach (var item in GoFormData.JobOptions)
            {
                if (!item.Selected)
                {
                    item.Motivation = null;
                    item.SelectedExperienceCode = null;
                }
            }
        }

        public void CheckButtonState()
        {
            bool checkButton = false;
            // Stops at the first selected option, and an empty list leaves the button disabled.
            foreach (var item in GoFormData.JobOptions)
            {
                checkButton = item.Selected;
                if (checkButton)
                {
                    break;
                }
            }

            ButtonEnabled = checkButton;
        }
    }
}
