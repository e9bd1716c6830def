/*
 * Runs a modal screen that shows the motivation text of a job application received through Prepare
 * and lets the user share it. Sharing copies the application's title and motivation into a
 * ShareTextRequest for the platform share sheet. The application is saved to and restored from the
 * state bundle so the screen can be rebuilt.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Vacancies.Common;
using MeltaVo.Core.Messages;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using MileFen.Core.Resources.ColorSets;

namespace MeltaVo.Core.Code.Vacancies.VacanciesMyApplicationsMotivation
{
    /// <summary>
    /// Prepare sets the backing field directly, without a change notification, before any view
    /// binds.
    /// </summary>
    [Modal]
    public class VacanciesMyApplicationsMotivationViewModel : BaseViewModel, IMvxViewModel<JobApplication>
    {
        private readonly IMvxJsonConverter _jsonConverter;

        private JobApplication _jobApplication;
        /// <summary>
        /// The setter raises a change notification, which matters when state is reloaded after the
        /// view is bound.
        /// </summary>
        public JobApplication JobApplication
        {
            get => _jobApplication;
            set
            {
                _jobApplication = value;
                RaisePropertyChanged(() => JobApplication);
            }
        }

        public string ScreenTitle => TextService.Format(Messages.Messages.vacancies_myapplications_motivation_title, TextType.Title);

        /// <summary>
        /// A new command instance is built on each read.
        /// </summary>
        public IMvxAsyncCommand ShareCommand => new MvxAsyncCommand(ExecuteShareCommand);

        public string ImageResourceClose => "basic_close";

        public string ImageResourceShare => "basic_share";

        public Color AppliedOnDateTextColor => ColorSets.SubtleBodyText;

        public static string AnalyticsComponentName = ScreenAnalytics.VacanciesMyApplicationsMotivation;
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public VacanciesMyApplicationsMotivationViewModel(IMvxJsonConverter jsonConverter)
        {
            _jsonConverter = jsonConverter;
        }

        public void Prepare(JobApplication parameter)
        {
            _jobApplication = parameter;
        }

        public override Task Initialize()
        {
            return base.Initialize();
        }

        /// <summary>
        /// Does nothing without an application; otherwise the title and motivation become the share
        /// request's title and text, and the call completes when the share request returns.
        /// </summary>
        private async Task ExecuteShareCommand()
        {
            if (JobApplication == null) return;

            var request = new ShareTextRequest();
            request.Title = JobApplication.Title;
            request.Text = JobApplication.Motivation;
        
            await Share.RequestAsync(request);
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            // Saved under the property name, which ReloadFromBundle uses as the key to read it
            // back.
            SaveStateToBundle(bundle, nameof(JobApplication), JobApplication);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Restoring through the property notifies bound views of the reloaded application.
            JobApplication = ReloadFromBundle(state, nameof(JobApplication), JobApplication);
        }
    }
}
