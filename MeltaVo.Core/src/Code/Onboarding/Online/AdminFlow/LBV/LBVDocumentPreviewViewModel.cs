/*
 * Shows a PDF preview fetched from the onboarding service in a modal screen, and lets the user
 * share it. Initialize sends an open-file analytics event, then asks the service for the bytes
 * through success and failure callbacks. On success the bytes are written to a cached file whose
 * path is published in FilePathPreviewFile. The view then reports back through
 * AttachmentLoadedCorrectCommand or ErrorOccuredWhileShowingAttachmentCommand, and either one
 * hides the blocking loader. Sharing needs that cached path, so it cannot work until the file has
 * been written.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Extensions;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Services;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using MileFen.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV;

using AnalyticsEvents = MeltaVo.Core.Code.Common.AnalyticsEvents;

[Modal]
public class LBVDocumentPreviewViewModel : BaseViewModel
{
    private readonly IOnboardingService _onboardingService;
    private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
    /// <summary>
    /// Raw PDF bytes from the service; only OnGetLbvPreviewSuccess assigns them, and while they are
    /// null no preview file path is produced.
    /// </summary>
    private byte[] _lbvPreview;
    private string _attachmentFilePath;
    private bool _showBlockingLoader;
    private string _filePathPreviewFile;
    /// <summary>
    /// Wraps the running share operation so that its state and any exception can be observed
    /// through the bound ShareTask property.
    /// </summary>
    private MvxNotifyTask _shareTask;

    public static string AnalyticsComponentName => ScreenAnalytics.LbvDocumentPreview;

    public string HeaderText => TextService.Format("LBV.pdf", TextType.Title);

    public string ImageResourceClose => "basic_close";

    public string ImageResourceShare => "basic_share";

    public IMvxAsyncCommand ClosePageCommand => new MvxAsyncCommand(ExecuteClosePageCommandAsync);

    public IMvxAsyncCommand ErrorOccuredWhileShowingAttachmentCommand => new MvxAsyncCommand(ErrorOccuredWhileShowingAttachmentCommandAsync);

    public IMvxAsyncCommand AttachmentLoadedCorrectCommand => new MvxAsyncCommand(AttachmentLoadedCorrectCommandAsync);

    public IMvxAsyncCommand ShareDocumentAsyncCommand => new MvxAsyncCommand(ExecuteShareDocumentAsyncCommandAsync);

    public string AttachmentFilePath
    {
        get => _attachmentFilePath;
        set
        {
            _attachmentFilePath = value;
            RaisePropertyChanged(() => AttachmentFilePath);
        }
    }

    public bool ShowBlockingLoader
    {
        get => _showBlockingLoader;
        set => SetProperty(ref _showBlockingLoader, value);
    }

    public string FilePathPreviewFile
    {
        get => _filePathPreviewFile;
        set
        {
            _filePathPreviewFile = value;
            RaisePropertyChanged(() => FilePathPreviewFile);
        }
    }

    public MvxNotifyTask ShareTask
    {
        get => _shareTask;
        private set => SetProperty(ref _shareTask, value);
    }

    public LBVDocumentPreviewViewModel(IOnboardingService onboardingService, IServiceErrorHandlingService serviceErrorHandlingService)
    {
        _onboardingService = onboardingService;
        _serviceErrorHandlingService = serviceErrorHandlingService;
    }

    public override string GetAnalyticsComponentName() => AnalyticsComponentName;

    public override async Task Initialize()
    {
        await base.Initialize();

        // The file category is sent as an empty string and the file name is the formatted header
        // title.
        SendAnalytics(AnalyticsEvents.event_tap_to_open_file, new()
        {
            { AnalyticsEvents.parameter_file_name, HeaderText },
            { AnalyticsEvents.parameter_file_category, string.Empty },
            { AnalyticsEvents.parameter_file_type, AnalyticsEvents.value_file_type_pdf },
        });

        // When bytes are already held, the service call is skipped and only the cached file path
        // is rebuilt from them.
        if (_lbvPreview == null)
        {
            // The loader stays on until the failure callback, a file-write error or the view's
            // load or error command switches it off.
            ShowBlockingLoader = true;
            await _onboardingService.GetLbvPreviewAsync(OnGetLbvPreviewSuccess, OnGetLbvPreviewFailure);
        }
        else
        {
            await SetFilePathForPreviewFile();
        }
    }

    private Task ExecuteClosePageCommandAsync()
    {
        return BackCommand.ExecuteAsync();
    }

    private Task AttachmentLoadedCorrectCommandAsync()
    {
        ShowBlockingLoader = false;
        return Task.CompletedTask;
    }

    private Task ExecuteShareDocumentAsyncCommandAsync()
    {
        // Returns at once without awaiting the share; MvxNotifyTask tracks the operation, so a
        // failure shows up on ShareTask rather than escaping the command.
        ShareTask = MvxNotifyTask.Create(ShareDocument());

        return Task.CompletedTask;
    }

    private async Task OnGetLbvPreviewSuccess(byte[] result)
    {
        ShowBlockingLoader = false;
        _lbvPreview = result;
        // Writes the new bytes to the file cache, which sets FilePathPreviewFile when it succeeds.
        await SetFilePathForPreviewFile();
    }

    private async Task OnGetLbvPreviewFailure(ServiceStatus serviceStatus)
    {
        ShowBlockingLoader = false;
        // The error handler is run on the main thread, and "GetLbvPreviewAsync" is passed as the
        // label of the failed call.
        await InvokeOnMainThreadAsync(async () =>
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, "GetLbvPreviewAsync");
        });
    }

    private async Task SetFilePathForPreviewFile()
    {
        // Guards the Initialize path, where this method is reached without any fetched bytes.
        if (_lbvPreview == null)
        {
            return;
        }

        // Any exception from writing the cache file hides the loader and shows a general error
        // toast, leaving FilePathPreviewFile unchanged.
        try
        {
            FilePathPreviewFile = await OnlineOnboardingFileCacheUtils.GetFilePathForByteArray(_lbvPreview, "lbvpreview.pdf");
        }
        catch
        {
            ShowBlockingLoader = false;
            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(SetFilePathForPreviewFile));
        }
    }

    private async Task ErrorOccuredWhileShowingAttachmentCommandAsync()
    {
        ShowBlockingLoader = false;
        await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ErrorOccuredWhileShowingAttachmentCommandAsync));
    }

    private async Task ShareDocument()
    {
        // A null or empty path means the preview file was never written, so a general error toast
        // is shown and no share sheet opens.
        if (string.IsNullOrEmpty(FilePathPreviewFile))
        {
            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ShareDocument));
            return;
        }

        // The MAUI Share API is called on the main thread with the cached file as a single
        // attachment.
        await ThreadHelper.InvokeOnMainThreadAsync(async () => await Share.RequestAsync(new ShareFileRequest { File = new ShareFile(FilePathPreviewFile) }));
    }
}
