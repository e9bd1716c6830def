/*
 * Shows the second explanation tab: a web view displays the captured front-side document photo
 * from a local file path bound from the view model. The view model's ShowBlockingLoader flag
 * drives the host activity's shared blocking loader. The view model's success and error commands
 * are captured before the web view client is built, because the client is constructed with them.
 * Setting the bound path starts loading at once, so the web view is configured before the bindings
 * are applied.
 */
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Droid.Source.Common.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.UserVerification.Common;
using static Android.Views.View;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.SelfieVerification.TabBar;

namespace MeltaVo.Droid.Code.Onboarding.Online.IDFlow.SelfieVerification.Tabs
{
    [Register("meltavo.droid.code.onboarding.online.idflow.selfieverification.tabs.SelfieVerificationExplanationPartTwoFragment")]
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.lockable_view_pager_tabbar_container, ActivityHostViewModelType = typeof(SelfieVerificationTabBarViewModel))]
    public class SelfieVerificationExplanationPartTwoFragment : BaseTabFragment<SelfieVerificationExplanationPartTwoViewModel>
    {
        private View _rootView;
        private WebView _webView;
        /// <summary>
        /// Captured once in OnCreateView; later changes to the view model's command properties do
        /// not reach the web view client or the catch block.
        /// </summary>
        private IMvxAsyncCommand _errorOccuredCommand;
        private IMvxAsyncCommand _attachmentLoadedCorrectCommand;

        private string _filePathPhotoFrontsideDocument;
        private bool _loadingNotCompleted;

        /// <summary>
        /// A non-null path starts loading at once. Null is stored without clearing what the web
        /// view already shows.
        /// </summary>
        public string FilePathPhotoFrontsideDocument
        {
            get { return _filePathPhotoFrontsideDocument; }
            set
            {
                _filePathPhotoFrontsideDocument = value;

                if (_filePathPhotoFrontsideDocument != null)
                {
                    OpenFilePathInWebView();
                }
            }
        }        
        
        /// <summary>
        /// Uses the same keyed forwarding as the other tabs, here under the part-two view model's
        /// name. Nothing reaches the loader while the fragment is not attached to the tab bar
        /// activity.
        /// </summary>
        public bool LoadingNotCompleted
        {
            get => _loadingNotCompleted;
            set
            {
                _loadingNotCompleted = value;

                if (Activity is SelfieVerificationTabBarActivity activity)
                {
                    activity.BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(SelfieVerificationExplanationPartTwoViewModel));
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            this.EnsureBindingContextIsSet();

            // Read before SetBehaviour because the web view client receives these commands; a null
            // view model leaves both of them null.
            _errorOccuredCommand = ViewModel?.ErrorOccuredWhileShowingAttachmentCommand;
            _attachmentLoadedCorrectCommand = ViewModel?.AttachmentLoadedCorrectCommand;

            _rootView = this.BindingInflate(Resource.Layout.screen_issuerapp_online_idflow_selfieverification_tab_explanation_part_two, null);

            _webView = _rootView.FindViewById<WebView>(Resource.Id.webview);

            // Configuration must come before SetDataBinding. Apply can deliver a path immediately,
            // and loading that path needs _webView and its client to be in place.
            SetBehaviour();
            SetDataBinding();

            return _rootView;
        }

        private void SetBehaviour()
        {
            // The client receives the loaded and error commands with the flags true and false; the
            // review tab's selfie view passes them the other way round.
            _webView.SetWebViewClient(new UserVerificationWebViewClient(_attachmentLoadedCorrectCommand, _errorOccuredCommand, true, false));

            _webView.Settings.JavaScriptEnabled = true;
            _webView.Settings.SetSupportZoom(false);
            _webView.Settings.BuiltInZoomControls = false;
            // File access is enabled so the generated page's img tag can load the photo from its
            // file URI.
            _webView.Settings.AllowUniversalAccessFromFileURLs = true;
            _webView.Settings.AllowFileAccess = true;
            _webView.Settings.LoadWithOverviewMode = true;
            // Transparent, so whatever lies behind the web view shows through, matching the
            // transparent body color in the generated HTML.
            _webView.SetBackgroundColor(Color.Transparent);
        }

        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<SelfieVerificationExplanationPartTwoFragment, SelfieVerificationExplanationPartTwoViewModel>();

            set.Bind(this)
                .For(view => view.FilePathPhotoFrontsideDocument)
                .To(vm => vm.FilePathPhotoFrontsideDocument);

            set.Bind(this)
                .For(p => p.LoadingNotCompleted)
                .To(vm => vm.ShowBlockingLoader);

            set.Apply();
        }

        private void OpenFilePathInWebView()
        {
            // Also skips loading while the host activity requests landscape orientation. The path
            // stays stored, and nothing in this method retries the load later.
            if (FilePathPhotoFrontsideDocument == null || Activity.RequestedOrientation == global::Android.Content.PM.ScreenOrientation.Landscape)
                return;

            try
            {
                var uri = "file:///" + FilePathPhotoFrontsideDocument;
                var encodeUri = ($"<html><body style='background-color: #00000000;margin:0'><img src='{uri}' style='width:100%'/></body></html>");

                // The page is passed as a string with a null base URL and UTF-8 encoding. Any
                // exception thrown here runs the error command instead of propagating.
                _webView.LoadDataWithBaseURL(null, encodeUri, "text/html", "utf-8", null);
            }
            catch
            {
                _errorOccuredCommand?.ExecuteAsync();
            }
        }
    }
}
