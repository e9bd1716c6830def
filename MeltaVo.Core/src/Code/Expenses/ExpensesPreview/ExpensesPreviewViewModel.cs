/*
 * Previews one expense attachment that arrives as JSON in a navigation parameter, and lets the
 * user delete it. Prepare stores the parameter, and Initialize rebuilds the attachment from it.
 * When the attachment has no bytes and no usable file, Initialize downloads it through the
 * expenses service; otherwise SetFilePathOrFileBytesAsync picks how to show it: a file path on
 * Android, a path or raw bytes on iOS, or an external app for anything that is not an image or a
 * PDF. ExpensesAttachment is the shared state, and the *ToShow setters write their values back
 * onto it. The bundle methods keep the parameter across a restore, and a successful delete leaves
 * the document ID in temporary data before closing.
 */
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common;
using MvvmCross.Commands;
using MeltaVo.Core.Code.Common.Services.Toast;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Expenses.Common;
using MeltaVo.Core.Code.Expenses.Common.ExpensesService;
using System.IO;
using MvvmCross.Base;
using System.Net.Mime;
using Xamarin.Essentials;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Services;
using MeltaVo.Core.Model;
using MeltaVo.Core.Code.Expenses.ExpensesSubmit;

namespace MeltaVo.Core.Code.Expenses.ExpensesPreview
{
    public class ExpensesPreviewViewModel : BaseViewModel, IMvxViewModel<ExpensesPreviewNavigationParameter>
    {
        /// <summary>
        /// Analytics event names sent by the view callbacks, the close button and the external-open
        /// path.
        /// </summary>
        private const string _analyticsShowAttachmentInAppSuccess = "expensespreview.show.attachment.inapp.succes";
        private const string _analyticsShowAttachmentInAppError = "expensespreview.show.attachment.inapp.error";
        private const string _analyticsOpenFileExternalSuccess = "expensespreview.open.file.external.succes";
        private const string _analyticsOpenFileExternalError = "expensespreview.open.file.external.error";
        private const string _analyticsButtonCloseClicked = "expensespreview.button.close.click";

        /// <summary>
        /// Also passed as the component name for every error toast this screen shows.
        /// </summary>
        public const string AnalyticsComponentName = "expensespreview";
        public string ImageResourceClose => "basic_close";
        public string ImageResourceDelete => "basic_trash";
        /// <summary>
        /// These text properties call TextService on each read and are not cached.
        /// </summary>
        private string _generalErrorText => TextService.Get("service.generalerror.label", TextType.Label);
        private string _defaultScreenTitleText =>TextService.Get("expenses.preview.title", TextType.Title);
        private string _successfullyDeletedText => TextService.Get("expenses.preview.attachment.deleted.label", TextType.Label);
        public string EmptyViewMessageText => TextService.Get("expenses.preview.attachment.no.preview.label", TextType.Label);
        public string ImageResourceEmptyView => "no_preview_available";

        private readonly IExpensesService _expensesService;
        private readonly IAppToastService _appToastService;
        private readonly IMvxJsonConverter _mvxJsonConverter;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly ITemporaryDataService _temporaryDataService;

        /// <summary>
        /// Set by Prepare or ReloadFromBundle; SaveStateToBundle rewrites its JSON, so a cache path
        /// found later survives a restore.
        /// </summary>
        private ExpensesPreviewNavigationParameter _navigationParameter;

        /// <summary>
        /// Set once the file is handed to an external app and never reset here; while true,
        /// DecideWhichContentViewToShow keeps the empty view up.
        /// </summary>
        private bool _showUsingExternalApp;
        /// <summary>
        /// Set at the very start of ReloadFromBundle, even for an empty bundle, so a restored
        /// screen does not launch the external app a second time.
        /// </summary>
        private bool _reloadedFromBundle;

        private string _screenTitle;
        /// <summary>
        /// Starts as the localized default title in Initialize; the ExpensesAttachment setter
        /// replaces it with the file name.
        /// </summary>
        public string ScreenTitle
        {
            get
            {
                return _screenTitle;
            }
            set
            {
                _screenTitle = value;
                RaisePropertyChanged(() => ScreenTitle);
            }
        }

        private bool _showBlockingLoader;
        /// <summary>
        /// True only between starting the download in Initialize and one of its callbacks.
        /// </summary>
        public bool ShowBlockingLoader
        {
            get
            {
                return _showBlockingLoader;
            }
            set
            {
                _showBlockingLoader = value;
                RaisePropertyChanged(() => ShowBlockingLoader);
            }
        }

        private bool _showEmptyView;
        /// <summary>
        /// ShowEmptyView and ShowWebView are set as an opposite pair by
        /// DecideWhichContentViewToShow; only Initialize sets ShowEmptyView alone, hiding it while
        /// a download runs.
        /// </summary>
        public bool ShowEmptyView
        {
            get
            {
                return _showEmptyView;
            }
            set
            {
                _showEmptyView = value;
                RaisePropertyChanged(() => ShowEmptyView);
            }
        }

        private bool _showWebView;
        public bool ShowWebView
        {
            get
            {
                return _showWebView;
            }
            set
            {
                _showWebView = value;
                RaisePropertyChanged(() => ShowWebView);
            }
        }

        private bool _isDeletable;
        /// <summary>
        /// Copied from the navigation parameter; nothing in this class checks it before deleting.
        /// </summary>
        public bool IsDeletable
        {
            get
            {
                return _isDeletable;
            }
            set
            {
                _isDeletable = value;
                RaisePropertyChanged(() => IsDeletable);
            }
        }

        private ExpensesAttachment _expensesAttachment;
        public ExpensesAttachment ExpensesAttachment
        {
            get
            {
                return _expensesAttachment;
            }
            set
            {
                _expensesAttachment = value;

                // Only a non-empty file name changes the title, so a null attachment or a missing
                // name keeps the previous title.
                if (!string.IsNullOrEmpty(_expensesAttachment?.FileName))
                {
                    ScreenTitle = _expensesAttachment.FileName;
                }

                RaisePropertyChanged(() => ExpensesAttachment);
            }
        }

        private string _filePathAttachmentToShow;
        public string FilePathAttachmentToShow
        {
            get
            {
                return _filePathAttachmentToShow;
            }
            set
            {
                _filePathAttachmentToShow = value;

                // Writing the path onto the attachment lets SaveStateToBundle serialize it, so a
                // restore can reuse the cached file instead of downloading again.
                if (_filePathAttachmentToShow != null && ExpensesAttachment != null)
                {
                    ExpensesAttachment.FilePath = _filePathAttachmentToShow;
                }

                RaisePropertyChanged(() => FilePathAttachmentToShow);
            }
        }

        private byte[] _fileBytesAttachmentToShow;
        public byte[] FileBytesAttachmentToShow
        {
            get
            {
                return _fileBytesAttachmentToShow;
            }
            set
            {
                _fileBytesAttachmentToShow = value;

                // Mirrors the bytes onto the attachment; SaveStateToBundle leaves them out, so a
                // restored screen without a file path downloads them again.
                if (_fileBytesAttachmentToShow != null && ExpensesAttachment != null)
                {
                    ExpensesAttachment.File = _fileBytesAttachmentToShow;
                }

                RaisePropertyChanged(() => FileBytesAttachmentToShow);
            }
        }

        /// <summary>
        /// Each read of these properties builds a new command instance around the matching private
        /// method.
        /// </summary>
        public IMvxAsyncCommand ClosePageCommand => new MvxAsyncCommand(ExecuteClosePageCommandAsync);

        public IMvxAsyncCommand DeleteCommand => new MvxAsyncCommand(ExecuteDeleteCommandAsync);

        public IMvxAsyncCommand ErrorOccuredWhileShowingAttachmentCommand => new MvxAsyncCommand(ErrorOccuredWhileShowingAttachmentCommandAsync);

        public IMvxAsyncCommand AttachmentLoadedCorrectCommand => new MvxAsyncCommand(AttachmentLoadedCorrectCommandAsync);

        public ExpensesPreviewViewModel(IExpensesService expensesService,
            IAppToastService appToastService,
            IMvxJsonConverter mvxJsonConverter,
            IServiceErrorHandlingService serviceErrorHandlingService,
            IDeviceInfoService deviceInfoService,
            ITemporaryDataService temporaryDataService)
        {
            _expensesService = expensesService;
            _appToastService = appToastService;
            _mvxJsonConverter = mvxJsonConverter;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _deviceInfoService = deviceInfoService;
            _temporaryDataService = temporaryDataService;
        }

        /// <summary>
        /// Used by the base class as the analytics component for this screen.
        /// </summary>
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Re-serializes the current attachment into the navigation parameter, so a cache path
        /// gained after navigation is kept; the downloaded bytes are left out. Nothing is saved
        /// when no parameter was ever received.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            // Without a received parameter there is nothing to rebuild from, so the bundle stays
            // untouched.
            if (bundle == null || _navigationParameter == null)
            {
                return;
            }

            if (ExpensesAttachment != null)
            {
                // File is nulled only during serialization and then put back. The bundle gets
                // metadata and FilePath without the byte array, while the open preview keeps its
                // bytes.
                var fileBytes = ExpensesAttachment.File;
                ExpensesAttachment.File = null;
                _navigationParameter.ExpensesAttachmentAsJson = _mvxJsonConverter?.SerializeObject(ExpensesAttachment);
                ExpensesAttachment.File = fileBytes;
            }

            // The key must match the one ReloadFromBundle looks up.
            bundle.Data["_navigationParameter"] = _mvxJsonConverter?.SerializeObject(_navigationParameter);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            // Raised before any checks, so even a restore that finds no data suppresses the
            // external launch.
            _reloadedFromBundle = true;

            if (state?.Data == null)
            {
                return;
            }

            if (state.Data.ContainsKey("_navigationParameter"))
            {
                var jsonParameter = state.Data["_navigationParameter"];
                if (!string.IsNullOrEmpty(jsonParameter))
                {
                    var navigationParameter = _mvxJsonConverter?.DeserializeObject<ExpensesPreviewNavigationParameter>(jsonParameter);
                    if (navigationParameter != null)
                    {
                        _navigationParameter = navigationParameter;
                        // The restored attachment has no bytes but may carry a cache FilePath
                        // saved earlier.
                        ExpensesAttachment = _mvxJsonConverter.DeserializeObject<ExpensesAttachment>(_navigationParameter.ExpensesAttachmentAsJson);
                        IsDeletable = _navigationParameter.IsDeletable;
                        // Runs before the file is resolved. With a saved path the web view shows
                        // at once; with neither path nor bytes the empty view shows.
                        DecideWhichContentViewToShow();

                        // Not awaited. Resolution runs on a pool thread, and the Android and
                        // external branches hop back to the main thread themselves.
                        Task.Run(SetFilePathOrFileBytesAsync);
                    }
                }
            }
        }

        /// <summary>
        /// Only stores the parameter; all decoding waits for Initialize.
        /// </summary>
        public void Prepare(ExpensesPreviewNavigationParameter parameter)
        {
            _navigationParameter = parameter;
        }

        public async override Task Initialize()
        {
            // Set before the attachment is assigned so the file name, when present, wins.
            ScreenTitle = _defaultScreenTitleText;

            // A missing parameter or empty JSON leaves ExpensesAttachment null, which leads to the
            // error toast below.
            if (_navigationParameter != null && !string.IsNullOrEmpty(_navigationParameter.ExpensesAttachmentAsJson))
            {
                ExpensesAttachment = _mvxJsonConverter.DeserializeObject<ExpensesAttachment>(_navigationParameter.ExpensesAttachmentAsJson);
                IsDeletable = _navigationParameter.IsDeletable;
            }

            // Picks the first view before any file work; the download and resolution paths call it
            // again when they finish.
            DecideWhichContentViewToShow();

            if (ExpensesAttachment == null)
            {
                await _appToastService.ShowToast(_generalErrorText, AnalyticsComponentName, ToastState.Error);
            }
            else if (ExpensesAttachment.File == null && (string.IsNullOrEmpty(ExpensesAttachment.FilePath) || !File.Exists(ExpensesAttachment.FilePath)))
            {
                ShowBlockingLoader = true;
                ShowEmptyView = false;
                // Clears a stale path so the view choice and the later resolution do not reuse it.
                ExpensesAttachment.FilePath = null;
                ExpensesAttachment.File = null;
                // Completion is reported only through the two callbacks, which hide the loader and
                // choose the view again.
                await _expensesService.GetAttachmentDataAsync(ExpensesAttachment.DocumentId, OnRetrieveAttachmentSuccess, OnRetrieveAttachmentFailed);
            }
            else
            {
                await SetFilePathOrFileBytesAsync();
            }

            await base.Initialize();
        }

        private async Task OnRetrieveAttachmentSuccess(byte[] attachmentInBytes)
        {
            if (ExpensesAttachment != null)
            {
                // The downloaded bytes go onto the attachment first, because
                // SetFilePathOrFileBytesAsync reads only from ExpensesAttachment.
                ExpensesAttachment.File = attachmentInBytes;
                await SetFilePathOrFileBytesAsync();
            }
            else
            {
                await _appToastService.ShowToast(_generalErrorText, AnalyticsComponentName, ToastState.Error);
            }

            // Runs after resolution, so the view reflects any cache path or external hand-off just
            // made.
            ShowBlockingLoader = false;
            DecideWhichContentViewToShow();
        }

        private Task OnRetrieveAttachmentFailed(ServiceStatus serviceStatus)
        {
            ShowBlockingLoader = false;
            // File and FilePath were both nulled before the download, so this settles on the empty
            // view.
            DecideWhichContentViewToShow();
            _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus);
            return Task.CompletedTask;
        }

        private async Task ExecuteDeleteCommandAsync()
        {
            // Deleting needs a declaration ID.
            if (ExpensesAttachment == null || string.IsNullOrEmpty(ExpensesAttachment.DeclarationId))
            {
                await _appToastService.ShowToast(_generalErrorText, AnalyticsComponentName, ToastState.Error);
                return;
            }

            await _expensesService.DeleteAttachmentAsync(ExpensesAttachment.DeclarationId, ExpensesAttachment.DocumentId, OnDeleteAttachmentSuccess, OnDeleteAttachmentFailure);
        }

        private async Task OnDeleteAttachmentSuccess(DeleteAttachmentResultType deleteAttachmentResultType, string documentId)
        {
            // Any result other than Success takes no action and leaves the screen open.
            if (deleteAttachmentResultType == DeleteAttachmentResultType.Success)
            {
                // The toast is tagged with the submit screen's component name because this screen
                // closes right after.
                await _appToastService.ShowToast(_successfullyDeletedText, "expensessubmit", ToastState.Success);

                var navigationParameter = new ExpensesSubmitNavigationParameter()
                {
                    DocumentIdOfDeletedAttachment = documentId
                };

                await _temporaryDataService?.LoadSelection<ExpensesSubmitNavigationParameter>("KeyDocumentIdOfDeletedAttachment");
                // The deleted document's ID is stored under a shared key for whichever screen
                // reads that key after this one closes.
                await _temporaryDataService?.StoreSelection<ExpensesSubmitNavigationParameter>("KeyDocumentIdOfDeletedAttachment", navigationParameter);
                await NavigationService.Close(this);
            }
        }

        private Task OnDeleteAttachmentFailure(ServiceStatus serviceStatus, string documentId)
        {
            // The document ID is not used on failure; the error service handles the status.
            _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus);
            return Task.CompletedTask;
        }

        private Task ExecuteClosePageCommandAsync()
        {
            AnalyticsService.Send(_analyticsButtonCloseClicked);
            // Sends the close event, then reuses the base class's back navigation.
            return BackCommand.ExecuteAsync();
        }

        private Task AttachmentLoadedCorrectCommandAsync()
        {
            // Called by the view once it renders the attachment; only records analytics.
            AnalyticsService.Send(_analyticsShowAttachmentInAppSuccess);
            return Task.CompletedTask;
        }

        private async Task ErrorOccuredWhileShowingAttachmentCommandAsync()
        {
            AnalyticsService.Send(_analyticsShowAttachmentInAppError);
            // Dropping the bytes makes the next view decision show the empty view, unless FilePath
            // is still set.
            ExpensesAttachment.File = null;
            ShowBlockingLoader = false;
            DecideWhichContentViewToShow();
            await _appToastService.ShowToast(_generalErrorText, AnalyticsComponentName, ToastState.Error);
        }

        private void DecideWhichContentViewToShow()
        {
            InvokeOnMainThread(() =>
            {
                // Empty view when there is nothing to show or the file went to an external app.
                // For example, an attachment with only FilePath set and no external hand-off gets
                // the web view.
                if (ExpensesAttachment == null || (ExpensesAttachment.File == null && ExpensesAttachment.FilePath == null) || _showUsingExternalApp)
                {
                    ShowWebView = false;
                    ShowEmptyView = true;
                }
                else
                {
                    ShowEmptyView = false;
                    ShowWebView = true;
                }
            });
        }

        private async Task SetFilePathOrFileBytesAsync()
        {
            // Without a MIME type, nothing is resolved and the current view stays as chosen.
            if (ExpensesAttachment == null || string.IsNullOrEmpty(ExpensesAttachment.FileType))
            {
                return;
            }

            // The image check ignores case ("IMAGE/JPEG" passes), but the PDF check is an exact,
            // case-sensitive match with "application/pdf". Any other type, such as a Word
            // document, goes to an external app.
            if (!ExpensesAttachment.FileType.StartsWith("image/", StringComparison.OrdinalIgnoreCase) &&
                !ExpensesAttachment.FileType.Equals(MediaTypeNames.Application.Pdf))
            {
                await InvokeOnMainThreadAsync(async () =>
                {
                    await StoreFileAndOpenUsingExternalAppAsync();
                });

                return;
            }

            // Platforms other than Android and iOS get no file set here.
            if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
            {
                await InvokeOnMainThreadAsync(async () =>
                {
                    await SetFileForAndroidAsync();
                });
            }
            else if (_deviceInfoService.RuntimePlatform == RuntimePlatform.iOS)
            {
                await SetFileForIosAsync();
            }
        }

        /// <summary>
        /// A path is preferred over bytes. Bytes are written to a cache file named after the
        /// attachment, which needs a non-empty file name.
        /// </summary>
        private async Task SetFileForAndroidAsync()
        {
            if (ExpensesAttachment == null)
            {
                return;
            }

            if (ExpensesAttachment.FilePath != null)
            {
                FilePathAttachmentToShow = ExpensesAttachment.FilePath;
            }
            else if (ExpensesAttachment.File != null && !string.IsNullOrEmpty(ExpensesAttachment.FileName))
            {
                var pathToCacheFile = await ExpensesAttachmentCacheUtils.StoreFileInCacheAsync(ExpensesAttachment.File, ExpensesAttachment.FileName);
                // The returned path is used only if the file really exists, so a failed write
                // reaches the error command.
                if (!string.IsNullOrEmpty(pathToCacheFile) && File.Exists(pathToCacheFile))
                {
                    // This setter also writes the path onto the attachment, so a later save keeps
                    // it.
                    FilePathAttachmentToShow = pathToCacheFile;
                }
                else
                {
                    ErrorOccuredWhileShowingAttachmentCommand?.Execute(null);
                }
            }
            else
            {
                // Neither path nor usable bytes: the view choice falls to the empty view.
                DecideWhichContentViewToShow();
            }
        }

        /// <summary>
        /// Unlike Android, iOS hands the path or raw bytes straight to the view without writing a
        /// cache file.
        /// </summary>
        private Task SetFileForIosAsync()
        {
            if (ExpensesAttachment == null)
            {
                return Task.CompletedTask;
            }

            if (ExpensesAttachment.FilePath != null)
            {
                FilePathAttachmentToShow = ExpensesAttachment.FilePath;
            }
            else if (ExpensesAttachment.File != null)
            {
                FileBytesAttachmentToShow = ExpensesAttachment.File;
            }
            else
            {
                DecideWhichContentViewToShow();
            }

            return Task.CompletedTask;
        }

        private async Task StoreFileAndOpenUsingExternalAppAsync()
        {
            // Needs either a path or bytes; otherwise it returns without a toast.
            if (ExpensesAttachment == null || (string.IsNullOrEmpty(ExpensesAttachment.FilePath) && ExpensesAttachment.File == null))
            {
                return;
            }

            // Set before opening, so the in-app area switches to the empty view even if the launch
            // later fails.
            _showUsingExternalApp = true;
            DecideWhichContentViewToShow();

            try
            {
                var filePath = string.Empty;
                if (!string.IsNullOrEmpty(ExpensesAttachment.FilePath))
                {
                    filePath = ExpensesAttachment.FilePath;
                }
                else
                {
                    var pathToCacheFile = await ExpensesAttachmentCacheUtils.StoreFileInCacheAsync(ExpensesAttachment.File, ExpensesAttachment.FileName);
                    if (!string.IsNullOrEmpty(pathToCacheFile) && File.Exists(pathToCacheFile))
                    {
                        filePath = pathToCacheFile;
                    }
                    else
                    {
                        // The error command is only started here; filePath stays empty, so the
                        // check below also sends the external-error event and shows a toast.
                        ErrorOccuredWhileShowingAttachmentCommand?.Execute(null);
                    }
                }

                if (string.IsNullOrEmpty(filePath))
                {
                    AnalyticsService.Send(_analyticsOpenFileExternalError);
                    await _appToastService.ShowToast(_generalErrorText, AnalyticsComponentName, ToastState.Error);
                    return;
                }

                // After a restore the file is not opened again, and the screen keeps showing the
                // empty view.
                if (!_reloadedFromBundle)
                {
                    await Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(filePath) });
                    AnalyticsService.Send(_analyticsOpenFileExternalSuccess);
                }
            }
            catch
            {
                // Exceptions from writing the cache file or from Launcher.OpenAsync end here and
                // are reported with the same analytics event and toast as an empty path.
                AnalyticsService.Send(_analyticsOpenFileExternalError);
                await _appToastService.ShowToast(_generalErrorText, AnalyticsComponentName, ToastState.Error);
            }
        }
    }
}
