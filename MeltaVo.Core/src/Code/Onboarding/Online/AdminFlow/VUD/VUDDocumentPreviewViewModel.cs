/*
 * Shows a modal preview of a PDF fetched through the onboarding service and lets the user share
 * it. Initialize logs an analytics event, then either requests the bytes while showing the
 * blocking loader, or reuses bytes it already holds. The success callback stores the bytes and
 * writes them to the cache file vudpreview.pdf, and the resulting path lands in
 * FilePathPreviewFile. The loader is cleared by the failure callback or by the attachment loaded
 * and attachment error commands. Sharing needs a non-empty cached path.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using MvvmCross.Commands;
using MileFen.Core.Resources;
using MileFen.Core.Resources.ColorSets;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.VUD;

using AnalyticsEvents = MeltaVo.Core.Code.Common.AnalyticsEvents;

[Modal]
public class VUDDocumentPreviewViewModel : BaseViewModel
{
    private readonly IOnboardingService _onboardingService;
    private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
    /// <summary>
    /// Bytes of the fetched document; once set, Initialize skips the network request and only
    /// rewrites the cached file.
    /// </summary>
    private byte[] _vudPreview;

    public string HeaderText => TextService.Format(Messages.Messages.onboarding_vud_preview_screentitle_title, TextType.Title);
    public string ImageResourceClose => "basic_close";
    public string ImageResourceDownload => "basic_share";

    public string ScreenTitle
    {
        get => _screenTitle;
        // Raises change notification on every set, even for an unchanged value, unlike
        // ShowBlockingLoader, which goes through SetProperty and only notifies on a real change.
        set
        {
            _screenTitle = value;
            RaisePropertyChanged(() => ScreenTitle);
        }
    }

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

    /// <summary>
    /// Each read of these command properties builds a new command instance bound to the private
    /// handler below.
    /// </summary>
    public IMvxAsyncCommand ClosePageCommand => new MvxAsyncCommand(ExecuteClosePageCommandAsync);
    public IMvxAsyncCommand ShareAsyncCommand => new MvxAsyncCommand(ExecuteShareAsyncCommandAsync);

    public IMvxAsyncCommand ErrorOccuredWhileShowingAttachmentCommand => new MvxAsyncCommand(ErrorOccuredWhileShowingAttachmentCommandAsync);
    public IMvxAsyncCommand AttachmentLoadedCorrectCommand => new MvxAsyncCommand(AttachmentLoadedCorrectCommandAsync);

    public VUDDocumentPreviewViewModel(IOnboardingService onboardingService, IServiceErrorHandlingService serviceErrorHandlingService)
    {
        _onboardingService = onboardingService;
        _serviceErrorHandlingService = serviceErrorHandlingService;
    }

    public override string GetAnalyticsComponentName() => AnalyticsComponentName;

    public override async Task Initialize()
    {
        await base.Initialize();

        // Logged before the fetch, so it fires on every initialization whatever the outcome of
        // loading.
        SendAnalytics(AnalyticsEvents.event_tap_to_open_file, new Dictionary<string, object>
        {
            { AnalyticsEvents.parameter_file_name, ScreenTitle },
            { AnalyticsEvents.parameter_file_category, string.Empty },
            { AnalyticsEvents.parameter_file_type, AnalyticsEvents.value_file_type_pdf }
        });

        if (_vudPreview == null)
        {
            // Stays on after a successful fetch; only the failure callback or the two attachment
            // commands turn it off.
            ShowBlockingLoader = true;
            await _onboardingService.GetVudPreviewAsync(OnGetLbvPreviewSuccess, OnGetLbvPreviewFailure);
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

    private async Task OnGetLbvPreviewSuccess(byte[] result)
    {
        _vudPreview = result;

        await SetFilePathForPreviewFile();
    }

    private async Task OnGetLbvPreviewFailure(ServiceStatus serviceStatus)
    {
        // Hides the loader before handing the status to the error handling service on the main
        // thread, tagged with the service method's name.
        ShowBlockingLoader = false;

        await InvokeOnMainThreadAsync(async () =>
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.GetVudPreviewAsync)),
            true);
    }

    private async Task SetFilePathForPreviewFile()
    {
        // Covers a call before any bytes have arrived; nothing is written and FilePathPreviewFile
        // keeps its value.
        if (_vudPreview == null)
        {
            return;
        }
        try
        {
            // Deletes any earlier vudpreview.pdf in the onboarding cache folder, then writes the
            // bytes there, so repeated opens overwrite one file; an empty array gives a null path.
            FilePathPreviewFile = await OnlineOnboardingFileCacheUtils.GetFilePathForByteArray(_vudPreview, "vudpreview.pdf");
        }
        catch
        {
            // Any failure while writing the file ends in a general toast and leaves
            // FilePathPreviewFile unchanged.
            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(SetFilePathForPreviewFile));
        }
    }

    private Task AttachmentLoadedCorrectCommandAsync()
    {
        ShowBlockingLoader = false;
        return Task.CompletedTask;
    }

    private async Task ErrorOccuredWhileShowingAttachmentCommandAsync()
    {
        ShowBlockingLoader = false;
        await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ErrorOccuredWhileShowingAttachmentCommandAsync));
    }

    private async Task ExecuteShareAsyncCommandAsync()
    {
        // A null or empty path means no file was cached yet, so a toast is shown instead of the
        // share sheet.
        if (string.IsNullOrEmpty(FilePathPreviewFile))
        {
            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteShareAsyncCommandAsync));
            return;
        }

        // The platform share sheet is requested on the main thread, with the cached file as its
        // only attachment.
        await ThreadHelper.InvokeOnMainThreadAsync(async () =>
        {
            await Share.RequestAsync(new ShareFileRequest
            {
                File = new ShareFile(FilePathPreviewFile)
            });
        });
    }

    private string _screenTitle;
    private string _attachmentFilePath;
    private bool _showBlockingLoader;
    private string _filePathPreviewFile;
    /// <summary>
    /// Static and shared by all instances; feeds GetAnalyticsComponentName and tags every toast
    /// raised from this screen.
    /// </summary>
    public static string AnalyticsComponentName = ScreenAnalytics.VudDocumentPreview;
}
