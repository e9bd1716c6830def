/*
 * Shows one expense attachment in a web view: PDFs through a bundled pdf.js viewer page, any other
 * file type as an image inside generated HTML. OnCreate finds the views, caches two view-model
 * commands, configures the web view and then applies the bindings. The view model pushes the file
 * path into FilePathAttachmentToShow, whose setter starts the load. The web view client reports
 * the load outcome back through the cached commands, and an exception while building the load also
 * runs the error command.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Webkit;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MeltaVo.Core.Code.Expenses.ExpensesPreview;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Code.Common.Converters;

namespace MeltaVo.Droid.Code.Expenses.ExpensesPreview
{
    [Activity(Label = "ExpensesPreviewActivity"
        , ScreenOrientation = ScreenOrientation.Portrait
        , WindowSoftInputMode = SoftInput.AdjustPan)]
    public class ExpensesPreviewActivity : BaseActivity<ExpensesPreviewViewModel>
    {
        private MileFen.Droid.Source.Molecules.Headers.Header _header;
        private WebView _webView;
        private MileFen.Droid.Source.Molecules.EmptyViews.EmptyView _emptyView;


        /// <summary>
        /// Filled in OnCreate before SetBehaviour, because the web view client receives these
        /// references when it is constructed. They stay null when there is no view model.
        /// </summary>
        private IMvxAsyncCommand _errorOccuredCommand;
        private IMvxAsyncCommand _attachmentLoadedCorrectCommand;

        private string _filePathAttachmentToShow;


        public string FilePathAttachmentToShow
        {
            get => _filePathAttachmentToShow;
            // Runs on every binding update. A null path is stored without loading, and a non-null
            // path reloads even when it is unchanged.
            set
            {
                _filePathAttachmentToShow = value;

                if (_filePathAttachmentToShow != null)
                {
                    OpenFileFromPathInWebView();
                }
            }
        }


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.expenses_preview);

            _header = FindViewById<MileFen.Droid.Source.Molecules.Headers.Header>(Resource.Id.activity_expenses_preview__header);
            _webView = FindViewById<WebView>(Resource.Id.activity_expenses_preview__web_view);
            _emptyView = FindViewById<MileFen.Droid.Source.Molecules.EmptyViews.EmptyView>(Resource.Id.activity_expenses_preview__empty_view);

            // Must precede SetBehaviour, or FileWebViewClient would be built with null commands.
            _errorOccuredCommand = ViewModel?.ErrorOccuredWhileShowingAttachmentCommand;
            _attachmentLoadedCorrectCommand = ViewModel?.AttachmentLoadedCorrectCommand;

            SetBehaviour();
            SetDataBinding();
        }

        private void SetBehaviour()
        {
            _header.NavigationBar.FirstRightImageButton.Visibility = ViewStates.Gone;

            _webView.SetWebViewClient(new Common.WebView.FileWebViewClient(_attachmentLoadedCorrectCommand, _errorOccuredCommand));
            _webView.Settings.JavaScriptEnabled = true;
            _webView.Settings.SetSupportZoom(true);
            _webView.Settings.BuiltInZoomControls = true;
            // Universal access stays off, while file access from file URLs lets the file-based
            // viewer page read the attachment file.
            _webView.Settings.AllowUniversalAccessFromFileURLs = false;
            _webView.Settings.AllowFileAccessFromFileURLs = true;
            _webView.Settings.LoadWithOverviewMode = true;
            _webView.SetBackgroundColor(Color.Transparent);

            _emptyView.IsButtonHidden = true;
            _emptyView.ImageResource = ViewModel?.ImageResourceEmptyView;
        }

        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<ExpensesPreviewActivity, ExpensesPreviewViewModel>();

            set.Bind(_header.NavigationLeftImageButton).For("Click").To(vm => vm.ClosePageCommand);
            set.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceClose);
            set.Bind(_header.NavigationSecondRightImageButton).For("Click").To(vm => vm.DeleteCommand);
            set.Bind(_header).For(v => v.SecondRightImageButtonResource).To(vm => vm.ImageResourceDelete);

            // The delete button is shown or hidden according to IsDeletable, through the
            // boolean-to-visibility converter.
            set.Bind((View)_header.NavigationSecondRightImageButton).For(v => v.Visibility).To(vm => vm.IsDeletable).WithConversion(BooleanToVisibleValueConverter.Name);

            set.Bind(_emptyView).For(p => p.Visibility).To(vm => vm.ShowEmptyView).WithConversion(BooleanToVisibleValueConverter.Name);
            set.Bind(_emptyView).For(p => p.DescriptionText).To(vm => vm.EmptyViewMessageText);

            set.Bind(_webView).For(p => p.Visibility).To(vm => vm.ShowWebView).WithConversion(BooleanToVisibleValueConverter.Name);

            // This binding is what triggers OpenFileFromPathInWebView whenever the view model
            // changes the path.
            set.Bind(this).For(view => view.FilePathAttachmentToShow).To(vm => vm.FilePathAttachmentToShow);

            var loader = new MileFen.Droid.Source.Molecules.Loaders.BlockingLoader(this);

            set.Bind(loader).For(p => p.Active).To(vm => vm.ShowBlockingLoader);

            // Initial values are pushed here, so a path that is already set loads only after
            // SetBehaviour has configured the web view.
            set.Apply();
        }

        private void OpenFileFromPathInWebView()
        {
            // Returns without loading anything and without running the error command.
            if (ViewModel?.ExpensesAttachment == null || FilePathAttachmentToShow == null)
                return;

            try
            {
                // Exact, case-sensitive match. Every other type takes the image branch, and a null
                // FileType throws and ends up in the catch block.
                if (ViewModel.ExpensesAttachment.FileType.Equals("application/pdf"))
                {
                    var file = new Java.IO.File(FilePathAttachmentToShow);
                    var uri = file.ToURI();
                    var url = uri.ToURL();

                    // For example, /data/x.pdf becomes file:/data/x.pdf. That URL is escaped to
                    // file%3A%2Fdata%2Fx.pdf so the viewer receives it intact as its file query
                    // parameter.
                    _webView.LoadUrl($"file:///android_asset/pdfjs/web/viewer.html?file={System.Uri.EscapeDataString(url.ToString())}");
                }
                else
                {
                    var url = "file:///" + FilePathAttachmentToShow;

                    // The URL is HTML-encoded before it goes into the src attribute. The
                    // transparent body and the 100% width let the image fill the view over the
                    // cleared background.
                    var data = $"<html><body style='background-color: #00000000;margin:0'><img src='{System.Net.WebUtility.HtmlEncode(url)}' style='width:100%'/></body></html>";

                    // The same file URL serves as the base URL for the generated page.
                    _webView.LoadDataWithBaseURL(url, data, "text/html", "utf-8", null);
                }
            }
            catch
            {
                _errorOccuredCommand?.Execute(null);
            }
        }
    }
}
