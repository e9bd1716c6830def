/*
 * Wizard step showing one card per selected job option to gather an experience code and a
 * motivation. JobItems is derived each time from the selected entries of GoFormData.JobOptions.
 * UpdateJobOption writes an edited option back into that list and rechecks whether Next may be
 * enabled. Next and Previous both log analytics, publish the form data through the messenger, and
 * then finish or go back. Neither checks the inputs itself; gating is done only through
 * ButtonEnabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Go;

namespace MeltaVo.Core.SubViewModels.GoJob.Wizard
{
    public class GoWizardStepThreeSubViewModel : BaseSubViewModel, IMvxWizardSubViewModel
    {
        public const string AnalyticsComponentName = "gowizardstepthree";

        private const string AnalyticsControlTypeButton = "button";
        private const string AnalyticsActionTypeClick = "click";
        private const string AnalyticsFunctionalityNextStep = "next";
        private const string AnalyticsFunctionalityPreviousStep = "previous";

        /// <summary>
        /// Overwritten by every read of JobItems, so it holds only the last computed filter.
        /// </summary>
        private List<GoJobOption> _jobItems;
        private GoFormData _formData;
        private bool _buttonEnabled;

        /// <summary>
        /// Raised with null EventArgs whenever GoFormData is assigned.
        /// </summary>
        public event EventHandler GoFormDataChanged;

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        /// <summary>
        /// Always reports valid, so completeness is enforced only through ButtonEnabled.
        /// </summary>
        public bool IsValid => true;

        public string TitleText => Text.Get("go.wizard.stepthree.title.text");
        public string SubTitleText => Text.Get("go.wizard.stepthree.subtitle.text");
        public string PrefixTitleCard => Text.Get("go.wizard.stepthree.prefixtitlecard.text");
        public string TitleExperience => Text.Get("go.wizard.stepthree.experience.title.text");
        public string HintExperience => Text.Get("go.wizard.stepthree.experience.hint.text");
        public string TitleMotivation => Text.Get("go.wizard.stepthree.motivation.title.text");
        public string HintMotivation => Text.Get("go.wizard.stepthree.motivation.hint.text");
        public string NextButtonText => Text.Get("go.wizard.stepthree.button.next.text");
        public string PreviousButtonText => Text.Get("go.wizard.stepthree.button.previous.text");

        public IMvxAsyncCommand NextPageCommand => new MvxAsyncCommand(async () => await OpenNextPage());

        public IMvxAsyncCommand PreviousPageCommand => new MvxAsyncCommand(async () => await OpenPreviousPage());

        public List<GoJobOption> JobItems
        {
            get
            {
                // The list is rebuilt from the selected options on every read, so assigning an
                // element of it writes to a throwaway copy, and indexing calls this getter
                // again. With no form data or no options it returns an empty list.
                _jobItems = GoFormData?.JobOptions?.Where(x => x.Selected == true).ToList();
                return _jobItems ?? new List<GoJobOption>();
            }
            // Replaces the form data's whole JobOptions list with the given list. GoFormData must
            // already be set, since it is dereferenced here.
            set
            {
                _jobItems = value;
                GoFormData.JobOptions = _jobItems;
                RaisePropertyChanged(() => JobItems);
            }
        }

        public GoFormData GoFormData
        {
            get { return _formData; }
            set
            {
                _formData = value;
                RaisePropertyChanged(() => GoFormData);
                // JobItems is derived from the form data, so its bindings must be refreshed too.
                RaisePropertyChanged(() => JobItems);
                GoFormDataChanged?.Invoke(this, null);
            }
        }

        public bool ButtonEnabled
        {
            get { return _buttonEnabled; }
            set
            {
                _buttonEnabled = value;
                RaisePropertyChanged(() => ButtonEnabled);
            }
        }

        private async Task OpenNextPage()
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityNextStep, AnalyticsActionTypeClick);
            await AnalyticsService.SendAsync(analyticsKey);

            var messenger = DependencyUtils.Resolve<IMvxMessenger>();
            // Publishes whatever is entered, complete or not, before signalling the wizard that
            // the step is finished.
            messenger?.Publish(new GoFormDataChangedMessage(this, _formData));

            RaiseIsFinished();
        }

        private async Task OpenPreviousPage()
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityPreviousStep, AnalyticsActionTypeClick);
            await AnalyticsService.SendAsync(analyticsKey);

            var messenger = DependencyUtils.Resolve<IMvxMessenger>();
            messenger?.Publish(new GoFormDataChangedMessage(this, _formData));

            RaiseGoBack();
        }

        public void UpdateMetaData(GoFormData goFormData)
        {
            GoFormData = goFormData;
        }

        /// <summary>
        /// Replaces, in place, every selected option whose Code equals the argument's code.
        /// Unselected options with the same code are left alone. For example, if option A is
        /// selected and option B is not, passing an option with code B changes nothing, and only
        /// the button state is recomputed.
        /// </summary>
        public void UpdateJobOption(GoJobOption jobOption)
        {
            var jobOptions = GoFormData?.JobOptions;
            for (var i = 0; jobOptions != null && i < jobOptions.Count; i++)
            {
                if (jobOptions[i].Selected == true && jobOptions[i].Code.Equals(jobOption.Code))
                {
                    // The replacement's own Selected flag is not checked; if it is false, the
                    // option drops out of JobItems on the next read.
                    jobOptions[i] = jobOption;
                }
            }
            CheckIfNextButtonIsEnabled();
        }

        /// <summary>
        /// Enables Next only when every selected option has both a non-empty experience code and a
        /// non-empty motivation. With no selected options the loop does not run, so the button is
        /// enabled.
        /// </summary>
        public void CheckIfNextButtonIsEnabled()
        {
            foreach (var jobitem in JobItems)
            {
                // A single incomplete card is enough to disable the button, so the loop stops at
                // the first one.
                if (String.IsNullOrEmpty(jobitem.SelectedExperienceCode) || String.IsNullOrEmpty(jobitem.Motivation))
                {
                    ButtonEnabled = false;
                    return;
                }
            }
            ButtonEnabled = true;
        }
    }
}
