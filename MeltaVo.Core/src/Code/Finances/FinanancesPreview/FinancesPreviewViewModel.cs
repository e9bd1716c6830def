/*
 * Shows a Base64 PDF as a modal preview by writing it to a cached file and exposing that file's
 * path to the view. MvvmCross calls Prepare first, which stores the parameter and sends the
 * open-file analytics event. It then calls Initialize, which turns the Base64 text into
 * AttachmentFilePath. The parent screen's type picks the analytics names for opening, closing and
 * errors. The same fields are saved to and reloaded from the bundle, and reloading writes the file
 * again. A missing document, a failed write or an error the view reports shows a general error
 * toast and closes the page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Finances.Common;
using MeltaVo.Core.Code.Finances.FinancesTabs;

namespace MeltaVo.Core.Code.Finances.FinanancesPreview
{
    [Modal]
    public class FinancesPreviewViewModel : BaseViewModel, IMvxViewModel<FinancesPreviewNavigationParameter>
    {
        /// <summary>
        /// Only the payslips and annual statements parents map to a name. Any other or missing
        /// parent yields an empty string, which is also what error toasts report.
        /// </summary>
        public string AnalyticsComponentName
        {
            get
            {
                if (_parentViewModelType != null)
                {
                    if (_parentViewModelType == typeof(PayslipsSubViewModel))
                    {
                        return ScreenAnalytics.PayslipsDetail;
                    }
                    else if (_parentViewModelType == typeof(AnnualStatementsSubViewModel))
                    {
                        return ScreenAnalytics.AnnualStatementDetail;
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// These stay out of the bindable properties because only Prepare, the bundle methods and
        /// SetPathForBase64String read and write them.
        /// </summary>
        private string _attachmentAsBase64String;
        private string _attachmentFilePath;
        private string _screenTitle;
        private Type _parentViewModelType;
        private int? _analyticsParameterValue;

        public string AttachmentFilePath
        {
            get => _attachmentFilePath;
            set
            {
                _attachmentFilePath = value;
                RaisePropertyChanged(() => AttachmentFilePath);
            }
        }
        public string ScreenTitle
        {
            get => _screenTitle;
            set
            {
                _screenTitle = value;
                RaisePropertyChanged(() => ScreenTitle);
            }
        }
        public string ImageResourceClose => "basic_close";

        public IMvxAsyncCommand ClosePageCommand => new MvxAsyncCommand(ExecuteClosePageCommandAsync);
        public IMvxAsyncCommand ErrorOccuredCommand => new MvxAsyncCommand(ExecuteErrorOccuredCommandAsync);
        public IMvxAsyncCommand FileSuccessfullyLoadedCommand => new MvxAsyncCommand(ExecuteFileSuccessfullyLoadedCommand);

        public FinancesPreviewViewModel()
        {
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        private Task ExecuteClosePageCommandAsync()
        {
            // The close event is sent only when both the parent type and a value are known.
            // Payslips send the value under the week-number key and annual statements under the
            // year key; any other parent sends nothing before going back.
            if (_parentViewModelType != null && _analyticsParameterValue.HasValue)
            {
                if (_parentViewModelType == typeof(PayslipsSubViewModel))
                {
                    SendAnalytics(AnalyticsEvents.event_close_payslip,
                        new Dictionary<string, object> { { AnalyticsEvents.parameter_week_number, _analyticsParameterValue } });
                }
                else if (_parentViewModelType == typeof(AnnualStatementsSubViewModel))
                {
                    SendAnalytics(AnalyticsEvents.event_close_annual_statement,
                        new Dictionary<string, object> { { AnalyticsEvents.parameter_year, _analyticsParameterValue } });
                }
            }

            return BackCommand.ExecuteAsync(null);
        }

        public void Prepare(FinancesPreviewNavigationParameter parameter)
        {
            ScreenTitle = parameter.ScreenTitle;
            _attachmentAsBase64String = parameter.DocumentAsBase64String;
            _parentViewModelType = parameter.ParentViewModelType;
            _analyticsParameterValue = parameter.AnalyticsParameterValue;

            // This stays empty for parents other than the two known ones, so the file category
            // parameter is then an empty string.
            var viewModel = string.Empty;

            if (_parentViewModelType == typeof(AnnualStatementsSubViewModel))
            {
                viewModel = AnnualStatementsSubViewModel.AnalyticsComponentName;
            }
            else if (_parentViewModelType == typeof(PayslipsSubViewModel))
            {
                viewModel = PayslipsSubViewModel.AnalyticsComponentName;
            }

            SendAnalytics(MeltaVo.Core.Code.Common.AnalyticsEvents.event_tap_to_open_file,
                new Dictionary<string, object> { { MeltaVo.Core.Code.Common.AnalyticsEvents.parameter_file_name, ScreenTitle }, { MeltaVo.Core.Code.Common.AnalyticsEvents.parameter_file_category, viewModel ?? string.Empty }, { MeltaVo.Core.Code.Common.AnalyticsEvents.parameter_file_type, MeltaVo.Core.Code.Common.AnalyticsEvents.value_file_type_pdf } });
        }

        /// <summary>
        /// Runs after Prepare, so _attachmentAsBase64String is already set. An empty value closes
        /// the page before any cache work.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            if (string.IsNullOrEmpty(_attachmentAsBase64String))
            {
                await ShowErrorAndClosePage();
                return;
            }

            await SetPathForBase64String();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            // The keys are the member names, and ReloadFromBundle reads the same keys, so the two
            // lists must stay in step.
            SaveStateToBundle(bundle, nameof(ScreenTitle), ScreenTitle);
            SaveStateToBundle(bundle, nameof(_attachmentAsBase64String), _attachmentAsBase64String);
            SaveStateToBundle(bundle, nameof(_parentViewModelType), _parentViewModelType);
            SaveStateToBundle(bundle, nameof(_analyticsParameterValue), _analyticsParameterValue);
        }

        protected override async void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            ScreenTitle = ReloadFromBundle(state, nameof(ScreenTitle), ScreenTitle);
            _attachmentAsBase64String = ReloadFromBundle(state, nameof(_attachmentAsBase64String), _attachmentAsBase64String);
            _parentViewModelType = ReloadFromBundle(state, nameof(_parentViewModelType), _parentViewModelType);
            _analyticsParameterValue = ReloadFromBundle(state, nameof(_analyticsParameterValue), _analyticsParameterValue);

            // Reloading with a document rebuilds AttachmentFilePath through the same cache write.
            // Without a document no error toast is shown, unlike Initialize.
            if (!string.IsNullOrEmpty(_attachmentAsBase64String))
                await SetPathForBase64String();
        }

        private async Task SetPathForBase64String()
        {
            // Because the file name is fixed, each preview writes the same file after the helper
            // clears the directory. A null or empty path means the input was empty or decoded to
            // zero bytes.
            var attachmentFilePath = await FinancesAttachmentCacheUtils.GetFilePathForBase64String(_attachmentAsBase64String, "financialdocument.pdf");

            if (string.IsNullOrEmpty(attachmentFilePath))
            {
                await ShowErrorAndClosePage();
                return;
            }

            // Setting the property raises the change that lets a bound view load the file.
            AttachmentFilePath = attachmentFilePath;
        }

        private Task ExecuteFileSuccessfullyLoadedCommand()
        {
            return Task.CompletedTask;
        }

        private async Task ExecuteErrorOccuredCommandAsync()
        {
            await ShowErrorAndClosePage();
        }

        /// <summary>
        /// Shows the toast before closing and names this method as the error source.
        /// </summary>
        private async Task ShowErrorAndClosePage()
        {
            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ShowErrorAndClosePage));
            await NavigationService.Close(this);
        }
    }
}
