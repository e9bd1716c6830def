/*
 * Shows one agreement document in a modal preview: it receives the document as a JSON string in
 * its navigation parameter, writes the Base64 body to a cached file, and either exposes the file
 * path for the view to render or hands unsupported files to an external app. Preparation runs from
 * Initialize and again after a bundle reload, each time sending an open analytics event. Missing
 * file details, launcher errors and view-reported errors show a general error toast and close the
 * page; closing normally sends a close event and goes back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Finances.Common;
using MeltaVo.Core.Code.MyAgreements.Common;
using MeltaVo.Core.Code.MyAgreements.MyAgreementsOverview;
using MeltaVo.Core.Messages;

namespace MeltaVo.Core.Code.MyAgreements.MyAgreementsPreview
{
    [Modal]
    public class MyAgreementsPreviewViewModel : Code.Common.BaseViewModel, IMvxViewModel<MyAgreementsNavigationParameter>
    {
        public static string AnalyticsComponentName = Code.Common.ScreenAnalytics.MyAgreementsPreview;

        /// <summary>
        /// Set by Prepare or restored from the bundle; it is the only saved source of the document
        /// data, which is rebuilt from its serialized string.
        /// </summary>
        private MyAgreementsNavigationParameter _navigationParameter;
        /// <summary>
        /// Set on bundle reload so a restored page shows the empty view without launching the
        /// external app.
        /// </summary>
        private bool _reloadedFromBundle;
        private string _attachmentFilePath;
        private string _screenTitle;
        private bool _emptyViewEnabled;

        /// <summary>
        /// Deserialized from the navigation parameter and not saved to the bundle on its own.
        /// </summary>
        public UserDocumentData UserDocumentData { get; set; }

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

        public bool EmptyViewEnabled
        {
            get => _emptyViewEnabled;
            set
            {
                _emptyViewEnabled = value;
                RaisePropertyChanged(() => EmptyViewEnabled);
            }
        }
        
        public string EmptyViewMessageText =>
            TextService.Format(Messages.Messages.myagreementspreview_emptyview_label, TextType.Label);

        public string EmptyViewImageResource => "no_preview_available";
        
        public string ImageResourceClose => "basic_close";
        
        public IMvxAsyncCommand ClosePageCommand => new MvxAsyncCommand(ExecuteClosePageCommandAsync);
        
        public IMvxAsyncCommand ErrorOccuredCommand => new MvxAsyncCommand(ExecuteErrorOccuredCommandAsync);

        public IMvxAsyncCommand FileSuccessfullyLoadedCommand => new MvxAsyncCommand(ExecuteFileSuccessfullyLoadedCommand);

        public MyAgreementsPreviewViewModel()
        {
        }
        
        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        private Task ExecuteClosePageCommandAsync()
        {
            // Records which file was closed before navigating back; missing data or parameter
            // values are sent as empty strings.
            SendAnalytics(AnalyticsEvents.event_close_file, new Dictionary<string, object>()
            {
                { Code.Common.AnalyticsEvents.parameter_file_name, UserDocumentData?.FileName ?? string.Empty }, 
                { Code.Common.AnalyticsEvents.parameter_file_category, _navigationParameter?.CategoryNameForDocument ?? string.Empty }, 
                { Code.Common.AnalyticsEvents.parameter_file_type, UserDocumentData?.MimeType ?? string.Empty },
            });

            return BackCommand.ExecuteAsync();
        }
        
        public void Prepare(MyAgreementsNavigationParameter parameter)
        {
            // Only stores the parameter; the document is read from it later in Initialize.
            _navigationParameter = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // Order matters: the document data must be deserialized before its file can be
            // written.
            await ExtractInformationFromNavigationParameter();
            await SetPathForBase64String();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            SaveStateToBundle(bundle, nameof(ScreenTitle), ScreenTitle);
            SaveStateToBundle(bundle, nameof(_navigationParameter), _navigationParameter);
        }

        /// <summary>
        /// Declared async void, so the base class does not wait for the restored document to be
        /// prepared.
        /// </summary>
        protected override async void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            _reloadedFromBundle = true;
            ScreenTitle = ReloadFromBundle(state, nameof(ScreenTitle), ScreenTitle);
            _navigationParameter =
                ReloadFromBundle(state, nameof(_navigationParameter), _navigationParameter);
            await ExtractInformationFromNavigationParameter();
            await SetPathForBase64String();
        }

        private Task ExtractInformationFromNavigationParameter()
        {
            // Without a parameter the previous title and data are kept.
            if (_navigationParameter != null)
            {
                ScreenTitle = _navigationParameter.ScreenTitle;
                UserDocumentData =
                    JsonConverter.DeserializeObject<UserDocumentData>(_navigationParameter.UserDocumentDataSerialized);
            }
            
            // The open event is sent on every call, including with a null parameter, in which case
            // its fields fall back to empty strings.
            SendAnalytics(Code.Common.AnalyticsEvents.event_tap_to_open_file, new Dictionary<string, object>()
            {
                { Code.Common.AnalyticsEvents.parameter_file_name, UserDocumentData?.FileName ?? string.Empty }, 
                { Code.Common.AnalyticsEvents.parameter_file_category, _navigationParameter?.CategoryNameForDocument ?? string.Empty }, 
                { Code.Common.AnalyticsEvents.parameter_file_type, UserDocumentData?.MimeType ?? string.Empty },
            });

            return Task.CompletedTask;
        }

        private async Task SetPathForBase64String()
        {
            // Without a Base64 body it returns leaving AttachmentFilePath and EmptyViewEnabled
            // unchanged.
            if (string.IsNullOrEmpty(UserDocumentData?.DocumentAsBase64String))
            {
                return;   
            }
            
            // Passes the Base64 body and file name to the cache helper; a null or empty path is
            // treated as failure below.
            var attachmentFilePath =
                await FinancesAttachmentCacheUtils.GetFilePathForBase64String(UserDocumentData
                    .DocumentAsBase64String, UserDocumentData.FileName);

            // A file path, MIME type and file name are all required; any one missing closes the
            // page with an error.
            if (string.IsNullOrEmpty(attachmentFilePath) || string.IsNullOrEmpty(UserDocumentData.MimeType) || string.IsNullOrEmpty(UserDocumentData.FileName))
            {
                await ShowErrorAndClosePage();
                return;
            }
            
            // Unsupported types go to an external app on the main thread; other types are shown in
            // place by setting the bound file path.
            if (UserDocumentData.FileType == DocumentFileType.Unsupported)
            {
                await InvokeOnMainThreadAsync(async () => await OpenUsingExternalAppAsync(attachmentFilePath));
            }
            else
            {
                AttachmentFilePath = attachmentFilePath;
            }
        }

        private async Task OpenUsingExternalAppAsync(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                await ShowErrorAndClosePage();
                return;
            }
            
            // The empty view is shown first, then after a one second delay the file is handed to
            // the system launcher.
            EmptyViewEnabled = true;
            await Task.Delay(1000);

            try
            {
                // Skipped after a bundle reload; the empty view still shows.
                if (!_reloadedFromBundle)
                {
                    await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(new Microsoft.Maui.ApplicationModel.OpenFileRequest
                    {
                        File = new Microsoft.Maui.Storage.ReadOnlyFile(filePath)
                    });    
                }
            }
            catch
            {
                // Any exception from the launcher closes the page with a general error.
                await ShowErrorAndClosePage();
            }
        }

        private async Task ShowErrorAndClosePage()
        {
            // Uses the overview screen's component name for the toast.
            await AppToastService.ShowToastForGeneralError(MyAgreementsSubViewModel.AnalyticsComponentName);
            await NavigationService.Close(this);
        }
        
        private Task ExecuteFileSuccessfullyLoadedCommand()
        {
            // Completes at once; a successful load needs no further work here.
            return Task.CompletedTask;
        }

        private async Task ExecuteErrorOccuredCommandAsync()
        {
            await ShowErrorAndClosePage();
        }
    }
}
