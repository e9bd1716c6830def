/*
 * Drives the agreements overview screen: it loads the user's document groups and external links
 * through the document service, exposes them with empty-view state for binding, and opens,
 * downloads or shares documents on command. Service calls report back through success and failure
 * callbacks; search results are applied on the main thread, and failures go to the shared error
 * handling service. Downloading a document without data fetches it first, attaches the data to the
 * pending document field, then navigates to the preview view model with the data serialized into
 * the navigation parameter. Search results and the pending document are saved to and restored from
 * the bundle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Main.Messages;
using MeltaVo.Core.Code.MyAgreements.Common;
using MeltaVo.Core.Code.MyAgreements.Common.DocumentService;
using MeltaVo.Core.Code.MyAgreements.MyAgreementsPreview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.MyAgreements.MyAgreementsOverview
{
    public class MyAgreementsSubViewModel : Code.Common.BaseViewModel
    {
        public static string AnalyticsComponentName => Code.Common.ScreenAnalytics.MyAgreementsOverview;
        
        private readonly IDocumentService _documentService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Sent to the main view model as the screen title each time this view appears.
        /// </summary>
        private string _headerTitle => TextService.Format(Messages.Messages.myagreementsoverview_menu_item_title, TextType.Title);
        public string EmptyViewDescriptionText => TextService.Format(Messages.Messages.myagreementsoverview_emptyview_label, TextType.Label);
        public string ExpandedText => TextService.Format(Messages.Messages.myagreementsoverview_collapse_label, TextType.Label);
        public string CollapsedText => TextService.Format(Messages.Messages.myagreementsoverview_expand_label, TextType.Label);
        public string ImageResourceEmptyView => (string)new OpcoOverrideString("documents_empty", string.Empty, "documents_empty");
        /// <summary>
        /// Document whose data is being fetched for download; the download success callback
        /// attaches the fetched data to whatever this holds, so a second tap before the first fetch
        /// ends replaces the target.
        /// </summary>
        private UserDocument _userDocumentToDownload;
        private string _externalLinkTitle;

        /// <summary>
        /// Wraps the initial search so the view can bind to its running and completed state; it
        /// stays null when a restored result made the search unnecessary.
        /// </summary>
        private MvxNotifyTask _getDocumentsTaskNotCompleted;

        public string ExternalLinkTitle
        {
            get => _externalLinkTitle;
            private set => SetProperty(ref _externalLinkTitle, value);
        }

        public MvxNotifyTask GetDocumentsTaskNotCompleted
        {
            get => _getDocumentsTaskNotCompleted;
            private set => SetProperty(ref _getDocumentsTaskNotCompleted, value);
        }
        
        private MvxNotifyTask _downloadTask;
        public MvxNotifyTask DownloadTask
        {
            get => _downloadTask;
            private set => SetProperty(ref _downloadTask, value);
        }
        
        private MvxNotifyTask _shareTask;
        public MvxNotifyTask ShareTask
        {
            get => _shareTask;
            private set => SetProperty(ref _shareTask, value);
        }
        
        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }
        public Color TitleTextColor => ColorSets.BrandColor;

        public Color SubGroupTitleTextColor => ColorSets.SubtleBodyText;

        public MvxObservableCollection<ExternalLink> ExternalLinks { get; } = new MvxObservableCollection<ExternalLink>(); 

        private bool _emptyViewEnabled;
        public bool EmptyViewEnabled
        {
            get => _emptyViewEnabled;
            set
            {
                _emptyViewEnabled = value;
                RaisePropertyChanged(() => EmptyViewEnabled);
            }
        }

        /// <summary>
        /// Each read of these command properties builds a new command instance wrapping its
        /// handler.
        /// </summary>
        public IMvxAsyncCommand<UserDocument> DownloadDocumentAsyncCommand => new MvxAsyncCommand<UserDocument>(ExecuteDownloadDocumentAsyncCommandAsync);
        
        public IMvxAsyncCommand<UserDocument> ShareDocumentAsyncCommand => new MvxAsyncCommand<UserDocument>(ExecuteShareDocumentAsyncCommandAsync);
        
        public IMvxAsyncCommand<ExternalLink> ExternalLinkClickCommand => new MvxAsyncCommand<ExternalLink>(ExecuteExternalLinkClickCommandAsync);

        public IMvxAsyncCommand<bool> ExpansionChangedForItemCommand =>
            new MvxAsyncCommand<bool>(ExecuteExpansionChangedForItemCommandAsync);

        /// <summary>
        /// Set from the search callback or a bundle reload; the setter derives EmptyViewEnabled and
        /// ExternalLinks from it.
        /// </summary>
        private DocumentsSearchResult _documentsSearchResult;

        public DocumentsSearchResult DocumentsSearchResult
        {
            get => _documentsSearchResult;
            set
            {
                _documentsSearchResult = value;
                // The external links title is set on every assignment, even a null one.
                ExternalLinkTitle = TextService.Format(Messages.Messages.myagreementsoverview_externallinks_title, TextType.Title);
                
                if (_documentsSearchResult == null)
                {
                    EmptyViewEnabled = true;
                }
                else
                {
                    // A null DocumentGroups makes the comparison false, so the empty view shows:
                    // null or zero groups gives true, three groups gives false.
                    EmptyViewEnabled = !(_documentsSearchResult.DocumentGroups?.Count() > 0); 
                    // Links are replaced only for a non-null result; assigning null leaves the
                    // previous links in place.
                    ExternalLinks.ReplaceWith(_documentsSearchResult.ExternalLinks);
                }

                RaisePropertyChanged(() => DocumentsSearchResult);
            }
        }

        public MyAgreementsSubViewModel(IDocumentService documentService,
            IServiceErrorHandlingService serviceErrorHandlingService, IMvxMessenger messenger)
        {
            _documentService = documentService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _messenger = messenger;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            
            // A result restored by ReloadFromBundle skips the network search.
            if (DocumentsSearchResult == null)
            {
                GetDocumentsTaskNotCompleted = MvxNotifyTask.Create(GetDocuments);   
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            _messenger.Publish(new MainViewModelChangeTitleMessage(this, _headerTitle));
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // Saves the search result and the pending download target so both survive the view
            // model being recreated.
            SaveStateToBundle(bundle, nameof(DocumentsSearchResult), DocumentsSearchResult);
            SaveStateToBundle(bundle, nameof(_userDocumentToDownload), _userDocumentToDownload);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Assigning through the property reruns its setter, so empty-view state and links are
            // rebuilt from the restored result.
            DocumentsSearchResult =
                ReloadFromBundle(state, nameof(DocumentsSearchResult), DocumentsSearchResult);
            _userDocumentToDownload =
                ReloadFromBundle(state, nameof(_userDocumentToDownload), _userDocumentToDownload);
        }

        private async Task GetDocuments()
        {
            // The service reports its outcome only through the two callbacks passed here.
            await _documentService.SearchDocumentsAsync(OnSearchDocumentSuccess, OnSearchDocumentFailure);
        }
        
        private async Task OnSearchDocumentSuccess(DocumentsSearchResult documentsSearchResult)
        {
            // The property raises change notifications that the view binds to, so the assignment
            // is marshalled to the main thread.
            await InvokeOnMainThreadAsync(() =>
            {
                DocumentsSearchResult = documentsSearchResult;   
            });
        }
        
        private async Task OnSearchDocumentFailure(ServiceStatus serviceStatus)
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_documentService.SearchDocumentsAsync));
        }
        
        /// <summary>
        /// Completes at once without changing any state.
        /// </summary>
        private Task ExecuteExpansionChangedForItemCommandAsync(bool expanded)
        {
            return Task.CompletedTask;
        }

        private async Task ExecuteExternalLinkClickCommandAsync(ExternalLink externalLink)
        {
            // Asks the service for the link's URL by its identifier; the URL arrives in the
            // success callback.
            await _documentService.GetExternalLinkUrlAsync(externalLink.Identifier, OnGetExternalLinkSuccess, OnGetExternalLinkFailure);
        }
        
        private async Task OnGetExternalLinkSuccess(string url)
        {
            // Opens the URL in the system-preferred browser mode with the external links title; a
            // false result shows a general error toast.
            var success = await BrowserUtils.OpenAsync(url, ExternalLinkTitle, Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
            if (!success)
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName);
            }
        }
        
        private async Task OnGetExternalLinkFailure(ServiceStatus serviceStatus)
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_documentService.GetExternalLinkUrlAsync));
        }

        private async Task ExecuteDownloadDocumentAsyncCommandAsync(UserDocument userDocument)
        {
            // A null document, null data or an empty Base64 string all take the fetch path; a
            // document already holding its data goes straight to the preview.
            if (string.IsNullOrEmpty(userDocument?.UserDocumentData?.DocumentAsBase64String))
            {
                _userDocumentToDownload = userDocument;
                // The fetch is wrapped in DownloadTask for binding and not awaited here; its
                // result comes through the download callbacks.
                DownloadTask = MvxNotifyTask.Create(_documentService.GetDocumentDataAsync(_userDocumentToDownload, GetDocumentType(userDocument), OnGetDocumentSuccessForDownload, OnGetDocumentFailureForDownload));
            }
            else
            {
                await OpenDocumentPreviewPage(userDocument);
            }
        }

        /// <summary>
        /// Finds the group type for a document by object identity, scanning each group's documents
        /// and then its subgroups; a match inside a subgroup returns the parent group's type.
        /// Returns an empty string when no group holds that exact instance, so a copy with equal
        /// contents, such as one restored from the bundle, gets no category. DocumentsSearchResult
        /// and every group, document and subgroup list it walks must be non-null.
        /// </summary>
        private string GetDocumentType(UserDocument userDocument)
        {
            foreach (var documentGroup in DocumentsSearchResult.DocumentGroups)
            {
                foreach (var userDocumentOfGroup in documentGroup.UserDocuments)
                {
                    if (ReferenceEquals(userDocument, userDocumentOfGroup))
                    {
                        return documentGroup.DocumentGroupType;
                    }
                }
                
                foreach (var subGroup in documentGroup.SubGroups)
                {
                    foreach (var userDocumentOfSubGroup in subGroup.UserDocuments)
                    {
                        if (ReferenceEquals(userDocument, userDocumentOfSubGroup))
                        {
                            return documentGroup.DocumentGroupType;
                        }
                    }
                }
            }

            return string.Empty;
        }

        private async Task OnGetDocumentSuccessForDownload(UserDocumentData userDocumentData)
        {
            // Data without a Base64 body counts as a failed download and shows a general error
            // toast instead of a preview.
            if (string.IsNullOrEmpty(userDocumentData.DocumentAsBase64String))
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName);
            }
            else
            {
                // Stores the fetched data on the pending document, so a later download of the same
                // instance skips the fetch.
                _userDocumentToDownload.UserDocumentData = userDocumentData;
                await OpenDocumentPreviewPage(_userDocumentToDownload);
            }
        }
        
        private async Task OnGetDocumentFailureForDownload(ServiceStatus serviceStatus)
        {
            // The error handler is run on the main thread.
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_documentService.GetDocumentDataAsync));
            });
        }

        private async Task OpenDocumentPreviewPage(UserDocument userDocument)
        {
            // The document data is passed as a JSON string; the preview deserializes it and keeps
            // the parameter in its own bundle.
            await NavigationService.Navigate<MyAgreementsPreviewViewModel, MyAgreementsNavigationParameter>(new MyAgreementsNavigationParameter
            {
                ScreenTitle = userDocument.DocumentName,
                UserDocumentDataSerialized = JsonConverter.SerializeObject(userDocument.UserDocumentData),
                CategoryNameForDocument = GetDocumentType(userDocument)
            });
        }

        /// <summary>
        /// Always fetches fresh data, even when the document already holds it, and returns without
        /// waiting; ShareTask tracks the fetch and the share callbacks handle the result.
        /// </summary>
        private Task ExecuteShareDocumentAsyncCommandAsync(UserDocument userDocument)
        {
            ShareTask = MvxNotifyTask.Create(_documentService.GetDocumentDataAsync(userDocument, GetDocumentType(userDocument), OnGetDocumentSuccessForShare, OnGetDocumentFailureForShare));
            return Task.CompletedTask;
        }
        
        private async Task OnGetDocumentSuccessForShare(UserDocumentData userDocumentData)
        {
            if (string.IsNullOrEmpty(userDocumentData.DocumentAsBase64String))
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName);
            }
            else
            {
                // Writes the document into the attachment cache and gets its file path; an empty
                // path means nothing can be shared and shows an error toast.
                var attachmentFilePath = await MyAgreementsAttachmentCacheUtils.GetFilePathForBase64String(userDocumentData);
                if (string.IsNullOrEmpty(attachmentFilePath))
                {
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName);
                    return;
                }
                
                // The share event is sent after the file is cached and before the share sheet
                // opens.
                SendAnalytics(AnalyticsEvents.event_share_file, new Dictionary<string, object>()
                {
                    { AnalyticsEvents.parameter_file_name, userDocumentData?.FileName ?? string.Empty },
                    {
                        AnalyticsEvents.parameter_file_category,
                        _userDocumentToDownload != null ? GetDocumentType(_userDocumentToDownload) : string.Empty
                    },
                    { AnalyticsEvents.parameter_file_type, userDocumentData?.MimeType ?? string.Empty },
                });
    
                // The system share sheet is requested on the main thread with the cached file.
                await MileFen.Core.Utils.ThreadHelper.InvokeOnMainThreadAsync(async () =>
                {
                    await Microsoft.Maui.ApplicationModel.DataTransfer.Share.RequestAsync(new Microsoft.Maui.ApplicationModel.DataTransfer.ShareFileRequest
                    {
                        File = new Microsoft.Maui.ApplicationModel.DataTransfer.ShareFile(attachmentFilePath)
                    });
                });    
            }


        }
        
        private async Task OnGetDocumentFailureForShare(ServiceStatus serviceStatus)
        {
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_documentService.GetDocumentDataAsync));
            });
        }
    }
}
