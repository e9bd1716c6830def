/*
 * Shows a finance document as a modal page by loading the file into a WebView through a bundled
 * pdf.js viewer page. OnCreate finds the header and the WebView, configures the WebView, and then
 * binds the close button and the view model's AttachmentFilePath to this activity. Each non-empty
 * path that arrives through that binding starts a new load. If the load fails, the error goes to
 * the view model's error command.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using MvvmCross.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.Headers;
using MeltaVo.Core.Code.Finances.FinanancesPreview;

namespace MeltaVo.Droid.Code.Finance.FinancePreview
{
    [Activity(Label = "FinancePreviewActivity",
              ScreenOrientation = ScreenOrientation.Portrait,
              WindowSoftInputMode = SoftInput.StateHidden)]
    public class FinancePreviewActivity : MeltaVo.Droid.Code.Common.Modals.BaseSinglePageModalActivity<FinancesPreviewViewModel>
    {
        Header _header;

        WebView _webView;

        private string _attachmentFilePath;
        public string AttachmentFilePath
        {
            get => _attachmentFilePath;
            set
            {
                _attachmentFilePath = value;

                // Null or empty paths are stored but load nothing, so clearing the path leaves the
                // last document on screen.
                if(!string.IsNullOrEmpty(_attachmentFilePath))
                {
                    OpenFileFromPathInWebView();
                }
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.finance_preview_with_options);

            _header = FindViewById<Header>(Resource.Id.finance_preview_header);
            _webView = FindViewById<WebView>(Resource.Id.finance_webView);

            // SetBehaviour comes before SetDataBinding because applying the bindings can set
            // AttachmentFilePath and start a load at once, and the WebView must already be
            // configured by then.
            SetBehaviour();
            SetDataBinding();
        }

        private void SetBehaviour()
        {
            // A plain WebViewClient keeps page navigation inside this WebView instead of handing
            // URLs to another app.
            this._webView.SetWebViewClient(new WebViewClient());
            this._webView.Settings.JavaScriptEnabled = true;
            this._webView.Settings.SetSupportZoom(true);
            this._webView.Settings.BuiltInZoomControls = true;
            // Pages loaded from file URLs may read other file URLs, which lets the viewer fetch
            // the document, while universal cross-origin access stays off.
            this._webView.Settings.AllowUniversalAccessFromFileURLs = false;
            this._webView.Settings.AllowFileAccessFromFileURLs = true;
            this._webView.Settings.AllowFileAccess = true;
            this._webView.Settings.LoadWithOverviewMode = true;
            this._webView.SetBackgroundColor(Color.Transparent);
        }

        private void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<FinancePreviewActivity, FinancesPreviewViewModel>();

            bindingSet.Bind(_header.NavigationLeftImageButton)
                      .For(view => view.ClickCommand)
                      .To(vm => vm.ClosePageCommand);
            bindingSet.Bind(_header)
                      .For(view => view.LeftImageButtonResource)
                      .To(vm => vm.ImageResourceClose);

            bindingSet.Bind(this)
                      .For(view => view.AttachmentFilePath)
                      .To(vm => vm.AttachmentFilePath);

            bindingSet.Apply();
        }

        private void OpenFileFromPathInWebView()
        {
            try
            {
                var documentAsJavaFile = new Java.IO.File(AttachmentFilePath);
                // For example, a path /data/x.pdf becomes file:/data/x.pdf, which the viewer page
                // receives in its file query parameter.
                var url = documentAsJavaFile.ToURI().ToURL();
                
                _webView.LoadUrl($"file:///android_asset/pdfjs/web/viewer.html?file={url}");
            }
            catch
            {
                // Any exception from building the URL or starting the load is reported only
                // through the view model's error command, if one is set.
                ViewModel.ErrorOccuredCommand?.ExecuteAsync(null);
            }
        }
    }
}
