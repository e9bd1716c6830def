/*
 * A modal activity that previews a user agreement document inside a WebView. The view model's
 * AttachmentFilePath is bound to this activity's property, and each non-empty value triggers a
 * load. PDFs go through a pdf.js viewer bundled in the app assets, and other files are shown as a
 * full-width image in generated HTML. A custom WebViewClient reports success or failure back to
 * the view model through commands captured in OnCreate, and an empty view bound to the view model
 * covers error states.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Java.Net;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MileFen.Droid.Source.Molecules.EmptyViews;
using MileFen.Droid.Source.Molecules.Headers;
using MeltaVo.Core.Code.MyAgreements.Common;
using MeltaVo.Core.Code.MyAgreements.MyAgreementsPreview;
using MeltaVo.Droid.Code.Common.Converters;
using MeltaVo.Droid.Code.Common.Modals;

namespace MeltaVo.Droid.Code.MyAgreements.MyAgreementsPreview
{
    [Activity(Label = nameof(MyAgreementsPreviewActivity), ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.StateHidden)]
    public class MyAgreementsPreviewActivity : BaseSinglePageModalActivity<MyAgreementsPreviewViewModel>
    {
        private Header _header;
        private WebView _webView;
        private EmptyView _emptyView;
        private IMvxAsyncCommand _errorOccuredCommand;
        private IMvxAsyncCommand _fileLoadedCorrectCommand;

        /// <summary>
        /// The AttachmentFilePath is a binding property that is used to directly open the file on within the activity. 
        /// </summary>
        public string AttachmentFilePath 
        {
            get { return _attachmentFilePath; }
            set
            { 
                // Setting a value loads it immediately. A null or empty value is only stored and
                // leaves the current page as it is.
                _attachmentFilePath = value;

                if (!string.IsNullOrEmpty(_attachmentFilePath))
                {
                    OpenFileFromPathInWebView();
                }
            }
        }
        private string _attachmentFilePath;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.MyAgreementsPreviewActivity);

            _header = FindViewById<Header>(Resource.Id.MyAgreementPreviewHeader);
            _webView = FindViewById<WebView>(Resource.Id.AttachmentWebView);
            _emptyView = FindViewById<EmptyView>(Resource.Id.EmptyLayoutView);

            // These commands are captured once. If ViewModel is null here, the WebView client
            // receives null commands and reports nothing.
            _errorOccuredCommand = ViewModel?.ErrorOccuredCommand;
            _fileLoadedCorrectCommand = ViewModel?.FileSuccessfullyLoadedCommand;

            // Behaviour is set before binding so the client and settings are in place before the
            // bound file path triggers the first load.
            SetBehaviour();
            SetStyling();
            SetDataBinding();
        }

        private void SetBehaviour()
        {
            _webView.SetWebViewClient(new MyAgreementsPreviewWebViewClient(_fileLoadedCorrectCommand, _errorOccuredCommand));
            // The pdf.js viewer is a JavaScript page that opens a local file URL, which these
            // settings allow.
            _webView.Settings.JavaScriptEnabled = true;
            _webView.Settings.SetSupportZoom(true);
            _webView.Settings.BuiltInZoomControls = true;
            _webView.Settings.AllowUniversalAccessFromFileURLs = true;
            _webView.Settings.AllowFileAccess = true;
            _webView.Settings.LoadWithOverviewMode = true;
            _webView.SetBackgroundColor(Color.Transparent);
            _emptyView.IsButtonHidden = true;
            _emptyView.ImageResource = ViewModel?.EmptyViewImageResource;
        }

        private void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<MyAgreementsPreviewActivity, MyAgreementsPreviewViewModel>();

            bindingSet.Bind(_header.NavigationLeftImageButton).For(p => p.ClickCommand).To(vm => vm.ClosePageCommand);
            bindingSet.Bind(_header).For(p => p.LeftImageButtonResource).To(vm => vm.ImageResourceClose);
            bindingSet.Bind(this).For(p => p.AttachmentFilePath).To(vm => vm.AttachmentFilePath);
            // The converter inverts the flag, so a true EmptyViewEnabled makes the empty view
            // visible.
            bindingSet.Bind(_emptyView).For(p => p.IsHidden).To(vm => vm.EmptyViewEnabled).WithConversion<InversedBooleanValueConverter>();
            bindingSet.Bind(_emptyView).For(p => p.DescriptionText).To(vm => vm.EmptyViewMessageText);

            bindingSet.Apply();
        }

        private void SetStyling()
        {
        }

        private void OpenFileFromPathInWebView()
        {
            try
            {
                // The type comes from the view model's document data, not from the file path's
                // extension.
                if (ViewModel.UserDocumentData.FileType is DocumentFileType.Pdf)
                {
                    var file = new Java.IO.File(AttachmentFilePath);
                    // The local path is turned into a file: URL and passed to the viewer as its
                    // file query parameter.
                    var url = file.ToURI().ToURL();

                    _webView.LoadUrl($"file:///android_asset/pdfjs/web/viewer.html?file={url}");
                    return;
                }

                var finalFilePath = "file:///" + AttachmentFilePath;
                // The path is HTML-encoded before it goes into the src attribute, so quotes or
                // ampersands in it cannot break the markup. The transparent body matches the
                // WebView's transparent background.
                var html = string.Format("<html><body style='background-color: #00000000;margin:0'><img src='{0}' style='width:100%'/></body></html>", System.Net.WebUtility.HtmlEncode(finalFilePath));

                _webView.LoadDataWithBaseURL(null, html, "text/html", "utf-8", null);
            }
            catch
            {
                // Any exception, such as one from a null ViewModel or document, is reported
                // through the view model's error command instead of escaping the setter.
                ViewModel.ErrorOccuredCommand?.ExecuteAsync();
            }
        }
    }

    public class MyAgreementsPreviewWebViewClient : WebViewClient
    {
        public MyAgreementsPreviewWebViewClient(IMvxAsyncCommand attachmentLoadedCorrectCommand, IMvxAsyncCommand errorOccuredCommand)
        {
            _attachmentLoadedCorrectCommand = attachmentLoadedCorrectCommand;
            _errorOccuredCommand = errorOccuredCommand;
        }

        private IMvxAsyncCommand _attachmentLoadedCorrectCommand;
        private IMvxAsyncCommand _errorOccuredCommand;

        /// <summary>
        /// Holds the last finished URL so repeated finish events for the same page report success
        /// only once.
        /// </summary>
        private string _previousFinishedPage = string.Empty;

        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            // This is called for any failing resource of the page, not only the main document, so
            // one load can report several errors.
            _errorOccuredCommand?.ExecuteAsync();
            base.OnReceivedError(view, request, error);
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);

            // Example: finish events for A, A, B report success twice, once for A and once for B.
            if (string.IsNullOrEmpty(_previousFinishedPage) || !url.Equals(_previousFinishedPage))
            {
                _attachmentLoadedCorrectCommand?.ExecuteAsync();
            }
            _previousFinishedPage = url;
        }
    }
}
