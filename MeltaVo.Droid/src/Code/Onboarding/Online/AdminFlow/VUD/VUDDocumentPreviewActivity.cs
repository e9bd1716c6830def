/*
 * Shows a document file full-screen in a web view, through a viewer page bundled in the app's
 * assets, with a header offering close and share actions. OnCreate finds the views, configures the
 * web view in SetBehaviour and only then applies the bindings. The order matters because binding
 * FilePathPreviewFile runs its setter, which loads the file into the web view. Load success and
 * failure are reported back through the two view model commands given to FileWebViewClient, and a
 * failure to build the viewer address runs the error command directly.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.VUD;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Code.Common.Modals;
using MeltaVo.Droid.Code.Common.WebView;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using JavaObject = Java.Lang.Object;
using File = Java.IO.File;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.VUD
{
    [Activity (Label = "VUDDocumentPreviewActivity", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize | Android.Views.SoftInput.StateHidden)]
    public class VUDDocumentPreviewActivity : BaseSinglePageModalActivity<VUDDocumentPreviewViewModel>
    {
        private Header _header;
        private global::Android.Webkit.WebView _webView;
        private string _filePathPreviewFile;
        /// <summary>
        /// Set by binding from the view model. Each non-empty value loads the file at once, while
        /// null or empty leaves the current page as it is.
        /// </summary>
        public string FilePathPreviewFile
        {
            get => _filePathPreviewFile;
            set
            {
                _filePathPreviewFile = value;

                if (!string.IsNullOrEmpty(FilePathPreviewFile))
                {
                    OpenFileFromPathInWebView();
                }
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            this.SetContentView(Resource.Layout.VUD_document_preview_view);

            _header = this.FindViewById<Header>(Resource.Id.VUDDocumentPreviewHeader);
            _webView = this.FindViewById<global::Android.Webkit.WebView>(Resource.Id.documentPreviewWebView);
            
            SetBehaviour();
            SetDataBinding();
        }

        private void SetBehaviour()
        {
            if (_webView != null)
            {
                _webView.SetWebViewClient(new FileWebViewClient(ViewModel.AttachmentLoadedCorrectCommand, ViewModel.ErrorOccuredWhileShowingAttachmentCommand));
                // The viewer page runs scripts. File-URL access lets that asset page read the
                // local file passed to it, while universal access from file pages stays off.
                _webView.Settings.JavaScriptEnabled = true;
                _webView.Settings.SetSupportZoom(true);
                _webView.Settings.BuiltInZoomControls = true;
                _webView.Settings.AllowUniversalAccessFromFileURLs = false;
                _webView.Settings.AllowFileAccessFromFileURLs = true;
                _webView.Settings.AllowFileAccess = true;
                _webView.Settings.LoadWithOverviewMode = true;
                _webView.SetBackgroundColor(Color.Transparent);
            }
        }

        private void SetDataBinding()
        {
            // The loader is created only to be bound; its Active state follows ShowBlockingLoader.
            var blockingLoader = new BlockingLoader(this);
            
            MvxFluentBindingDescriptionSet<VUDDocumentPreviewActivity, VUDDocumentPreviewViewModel> bindingSet =
                this.CreateBindingSet<VUDDocumentPreviewActivity, VUDDocumentPreviewViewModel>();

            bindingSet.Bind(_header.NavigationLeftImageButton)
                .For(v => v.ClickCommand)
                .To(vm => vm.BackCommand);
            bindingSet.Bind(_header)
                .For(v => v.LeftImageButtonResource)
                .To(vm => vm.ImageResourceClose);
            bindingSet.Bind(_header.NavigationSecondRightImageButton)
                .For(v => v.ClickCommand)
                .To(vm => vm.ShareAsyncCommand);
            bindingSet.Bind(_header)
                .For(v => v.SecondRightImageButtonResource)
                .To(vm => vm.ImageResourceDownload);
            bindingSet.Bind(blockingLoader).For(p => p.Active).To(vm => vm.ShowBlockingLoader);
            bindingSet.Bind(this).For(view => view.FilePathPreviewFile).To(vm => vm.FilePathPreviewFile);
            
            bindingSet.Apply();
        }

        private void OpenFileFromPathInWebView()
        {
            if (FilePathPreviewFile == null || _webView == null)
            {
                return;
            }

            try
            {
                // A Java File URI uses the file: scheme, so a path such as /storage/doc.pdf gives
                // viewer.html?file=file:/storage/doc.pdf.
                var file = new File(FilePathPreviewFile);
                var fileUri = file.ToURI();
                var url = fileUri.ToURL();
                var viewerUrl = 
                    $"file:///android_asset/pdfjs/web/viewer.html?file={url}";
                _webView.LoadUrl(viewerUrl);
            }
            catch
            {
                // Any exception while building the address or starting the load is reported
                // through the error command; if the command is null, nothing happens.
                ViewModel.ErrorOccuredWhileShowingAttachmentCommand?.ExecuteAsync();
            }
        }
    }
}
