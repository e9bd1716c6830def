/*
 * Shows a PDF file in a WebView on a modal page. OnCreate inflates the layout, finds the header
 * and the web view, sets up the web view and then applies the bindings. The binding of
 * FilePathPreviewFile to the view model loads each non-empty path at once through
 * OpenFileFromPathInWebView. The web view client passes a loaded page or a load error to the view
 * model's two commands, and a path that can't be turned into a URL runs the error command as well.
 * The header's buttons run the close and share commands, and a blocking loader follows
 * ShowBlockingLoader.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV;
using MeltaVo.Droid.Code.Common.Modals;
using MeltaVo.Droid.Code.Common.WebView;
using File = Java.IO.File;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.LBV
{
    /// <summary>
    /// The LBV document's preview (the VUD preview's twin): the PDF the view model stores is shown
    /// in the pdf.js viewer; the header closes the page and shares the file.
    /// </summary>
    [Activity (Label = "LBVDocumentPreviewActivity", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize | Android.Views.SoftInput.StateHidden)]
    public class LBVDocumentPreviewActivity : BaseSinglePageModalActivity<LBVDocumentPreviewViewModel>
    {
        private Header _header;
        private global::Android.Webkit.WebView _webView;
        private string _filePathPreviewFile;

        /// <summary>
        /// Setting a non-empty path loads it into the web view at once.
        /// </summary>
        public string FilePathPreviewFile
        {
            get => _filePathPreviewFile;
            set
            {
                _filePathPreviewFile = value;

                // A null or empty path loads nothing, so the page keeps showing the last document.
                if (!string.IsNullOrEmpty(FilePathPreviewFile))
                {
                    OpenFileFromPathInWebView();
                }
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.lbv_document_preview_view);

            _header = this.FindViewById<Header>(Resource.Id.LBVDocumentPreviewHeader);
            _webView = this.FindViewById<global::Android.Webkit.WebView>(Resource.Id.documentPreviewWebView);

            // SetBehaviour comes first because applying the bindings may set the path and load it
            // right away, and the client and settings must already be in place by then.
            SetBehaviour();
            SetDataBinding();
        }

        private void SetBehaviour()
        {
            if (_webView != null)
            {
                _webView.SetWebViewClient(new FileWebViewClient(ViewModel.AttachmentLoadedCorrectCommand, ViewModel.ErrorOccuredWhileShowingAttachmentCommand));
                // The viewer is an HTML page run by pdf.js, which needs JavaScript.
                _webView.Settings.JavaScriptEnabled = true;
                _webView.Settings.SetSupportZoom(true);
                _webView.Settings.BuiltInZoomControls = true;
                _webView.Settings.AllowUniversalAccessFromFileURLs = false;
                // The viewer page is itself loaded from a file URL, and this setting lets it read
                // the PDF through the file URL it is given; universal access from file URLs stays
                // off.
                _webView.Settings.AllowFileAccessFromFileURLs = true;
                _webView.Settings.AllowFileAccess = true;
                _webView.Settings.LoadWithOverviewMode = true;
                _webView.SetBackgroundColor(Color.Transparent);
            }
        }

        private void SetDataBinding()
        {
            var blockingLoader = new BlockingLoader(this);

            var bindingSet = this.CreateBindingSet<LBVDocumentPreviewActivity, LBVDocumentPreviewViewModel>();
            bindingSet.Bind(_header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.ClosePageCommand);
            bindingSet.Bind(_header.NavigationSecondRightImageButton).For(v => v.ClickCommand).To(vm => vm.ShareDocumentAsyncCommand);
            bindingSet.Bind(blockingLoader).For(p => p.Active).To(vm => vm.ShowBlockingLoader);
            bindingSet.Bind(this).For(view => view.FilePathPreviewFile).To(vm => vm.FilePathPreviewFile);
            bindingSet.Apply();
        }

        /// <summary>
        /// Hands the file's URL to the bundled pdf.js viewer through its file query parameter.
        /// </summary>
        private void OpenFileFromPathInWebView()
        {
            if (_webView == null)
            {
                return;
            }

            try
            {
                // For example, the path /tmp/a.pdf becomes file:/tmp/a.pdf, which is appended as
                // it is as the viewer's file parameter.
                var url = new File(FilePathPreviewFile).ToURI().ToURL();
                _webView.LoadUrl($"file:///android_asset/pdfjs/web/viewer.html?file={url}");
            }
            catch
            {
                // Any exception here runs the error command; the ?. skips it when the command is
                // null.
                ViewModel.ErrorOccuredWhileShowingAttachmentCommand?.ExecuteAsync();
            }
        }
    }
}
