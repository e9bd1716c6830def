/*
 * Shows the review tab, where the captured front-side document photo and the selfie are each
 * displayed in their own web view, and forces two cards to the same height. Each of the two bound
 * file paths loads its image as soon as it arrives, and ShowBlockingLoader drives the host
 * activity's shared loader under this view model's key. After layout, a global-layout handler
 * stretches the shorter card to the taller one and adds the difference to its spacing. The handler
 * is attached once the root view is in a window and removed in OnDestroyView or after the cards
 * have been equalized.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Droid.Source.Common.Tabs;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Containers;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.UserVerification.Common;
using static Android.Views.View;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.SelfieVerification.TabBar;

namespace MeltaVo.Droid.Code.Onboarding.Online.IDFlow.SelfieVerification.Tabs
{
    [Register("meltavo.droid.code.onboarding.online.idflow.selfieverification.tabs.SelfieVerificationReviewFragment")]
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.lockable_view_pager_tabbar_container, ActivityHostViewModelType = typeof(SelfieVerificationTabBarViewModel))]
    public class SelfieVerificationReviewFragment : BaseTabFragment<SelfieVerificationReviewViewModel>
    {
        private View _rootView;
        private WebView _webViewFrontsideDocument;
        private WebView _webViewSelfie;
        /// <summary>
        /// These are the two cards that OnGlobalLayoutChanged keeps at equal height.
        /// </summary>
        private Card _selfieCard;
        private Card _documentCard;
        private Container _documentExplanationTextContainer;
        /// <summary>
        /// Captured once from the view model in OnCreateView and shared by both web view clients
        /// and both catch blocks.
        /// </summary>
        private IMvxAsyncCommand _errorOccuredCommand;
        private IMvxAsyncCommand _attachmentLoadedCorrectCommand;

        private string _filePathPhotoFrontsideDocument;
        private string _filePathSelfie;
        private bool _loadingNotCompleted;

        /// <summary>
        /// Each path setter loads its own web view when given a non-null value. Null is stored and
        /// leaves the current image in place.
        /// </summary>
        public string FilePathPhotoFrontsideDocument
        {
            get { return _filePathPhotoFrontsideDocument; }
            set
            {
                _filePathPhotoFrontsideDocument = value;

                if (_filePathPhotoFrontsideDocument != null)
                {
                    OpenFilePathPhotoFrontsideDocumentInWebView();
                }
            }
        }

        public string FilePathSelfie
        {
            get { return _filePathSelfie; }
            set
            {
                _filePathSelfie = value;

                if (_filePathSelfie != null)
                {
                    OpenFilePathSelfieInWebView();
                }
            }
        }

        /// <summary>
        /// Forwards to the tab bar activity's shared presenter, keyed by this view model's type
        /// name. When the fragment is not hosted there, only the field changes.
        /// </summary>
        public bool LoadingNotCompleted
        {
            get => _loadingNotCompleted;
            set
            {
                _loadingNotCompleted = value;

                if (Activity is SelfieVerificationTabBarActivity activity)
                {
                    activity.BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(SelfieVerificationReviewViewModel));
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            this.EnsureBindingContextIsSet();

            // Captured before SetBehaviour, which hands these commands to both web view clients.
            _errorOccuredCommand = ViewModel?.ErrorOccuredWhileShowingAttachmentCommand;
            _attachmentLoadedCorrectCommand = ViewModel?.AttachmentLoadedCorrectCommand;

            _rootView = this.BindingInflate(Resource.Layout.screen_issuerapp_online_idflow_selfieverification_tab_review, null);
            _webViewFrontsideDocument = _rootView.FindViewById<WebView>(Resource.Id.webviewFrontsideDocument);
            _webViewSelfie = _rootView.FindViewById<WebView>(Resource.Id.webviewSelfie);
            _selfieCard = _rootView.FindViewById<Card>(Resource.Id.cardSelfie);
            _documentCard = _rootView.FindViewById<Card>(Resource.Id.cardDocument);
            _documentExplanationTextContainer = _rootView.FindViewById<Container>(Resource.Id.containerDocumentExplanationText);
            var scrollView = _rootView.FindViewById<ScrollView>(Resource.Id.screen_issuerapp_online_idflow_selfieverification_tab_review);

            // Reset to the top so each newly created view opens at the start of the review.
            scrollView.ScrollTo(0, 0);

            // The web views are configured before Apply because the bound paths can arrive during
            // Apply and immediately load their images.
            SetBehaviour();
            SetDataBinding();

            // If the root view is already in a window, the handler subscribes to its tree observer
            // now. Otherwise it waits for the attach event and subscribes on the attached view's
            // observer.
            if (_rootView.IsAttachedToWindow)
            {
                _rootView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;
            }
            else
            {
                _rootView.ViewAttachedToWindow += OnRootViewAttachedToWindow;
            }
            return _rootView;
        }

        /// <summary>
        /// Removes both subscriptions so a destroyed view does not call back into this fragment.
        /// The attach handler may still be pending if the view never reached a window.
        /// </summary>
        public override void OnDestroyView()
        {
            if (_rootView != null)
            {
                _rootView.ViewAttachedToWindow -= OnRootViewAttachedToWindow;

                // Removing a listener from an observer that is no longer alive throws an
                // exception, hence the IsAlive check.
                if (_rootView.ViewTreeObserver.IsAlive)
                {
                    _rootView.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChanged;
                }
            }

            base.OnDestroyView();
        }

        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<SelfieVerificationReviewFragment, SelfieVerificationReviewViewModel>();

            set.Bind(this)
                .For(view => view.FilePathPhotoFrontsideDocument)
                .To(vm => vm.FilePathPhotoFrontsideDocument);

            set.Bind(this)
                .For(view => view.FilePathSelfie)
                .To(vm => vm.FilePathSelfie);
            
            set.Bind(this)
                .For(p => p.LoadingNotCompleted)
                .To(vm => vm.ShowBlockingLoader);

            set.Apply();
        }

        private void SetBehaviour()
        {
            // The document view's client gets the flags true and false, and the selfie view's
            // client gets false and true. Both share the same loaded and error commands.
            _webViewFrontsideDocument.SetWebViewClient(new UserVerificationWebViewClient(_attachmentLoadedCorrectCommand, _errorOccuredCommand, true, false));

            _webViewFrontsideDocument.Settings.JavaScriptEnabled = true;
            _webViewFrontsideDocument.Settings.SetSupportZoom(false);
            _webViewFrontsideDocument.Settings.BuiltInZoomControls = false;
            // File access lets each generated page's img tag load its photo from a file URI.
            _webViewFrontsideDocument.Settings.AllowUniversalAccessFromFileURLs = true;
            _webViewFrontsideDocument.Settings.AllowFileAccess = true;
            _webViewFrontsideDocument.Settings.LoadWithOverviewMode = true;
            // Transparent, so whatever lies behind the web view shows through, matching the
            // transparent body in the generated HTML.
            _webViewFrontsideDocument.SetBackgroundColor(Color.Transparent);

            _webViewSelfie.SetWebViewClient(new UserVerificationWebViewClient(_attachmentLoadedCorrectCommand, _errorOccuredCommand, false, true));

            _webViewSelfie.Settings.JavaScriptEnabled = true;
            _webViewSelfie.Settings.SetSupportZoom(false);
            _webViewSelfie.Settings.BuiltInZoomControls = false;
            _webViewSelfie.Settings.AllowUniversalAccessFromFileURLs = true;
            _webViewSelfie.Settings.AllowFileAccess = true;
            _webViewSelfie.Settings.LoadWithOverviewMode = true;
            _webViewSelfie.SetBackgroundColor(Color.Transparent);
        }

        private void OpenFilePathPhotoFrontsideDocumentInWebView()
        {
            // Skipped while the host activity requests landscape, and nothing here retries the
            // load afterwards.
            if (FilePathPhotoFrontsideDocument == null || Activity.RequestedOrientation == global::Android.Content.PM.ScreenOrientation.Landscape)
                return;

            try
            {
                var uri = "file:///" + FilePathPhotoFrontsideDocument;
                var encodeUri = ($"<html><body style='background-color: #00000000;margin:0'><img src='{uri}' style='width:100%'/></body></html>");

                _webViewFrontsideDocument.LoadDataWithBaseURL(null, encodeUri, "text/html", "utf-8", null);
            }
            catch
            {
                // Any exception while building or loading the page runs the shared error command,
                // which is not awaited.
                _errorOccuredCommand?.ExecuteAsync();
            }
        }

        private void OpenFilePathSelfieInWebView()
        {
            // Mirrors the document loader, using the selfie path and the selfie web view.
            if (FilePathSelfie == null || Activity.RequestedOrientation == global::Android.Content.PM.ScreenOrientation.Landscape)
                return;

            try
            {
                var uri = "file:///" + FilePathSelfie;
                var encodeUri = ($"<html><body style='background-color: #00000000;margin:0'><img src='{uri}' style='width:100%'/></body></html>");

                _webViewSelfie.LoadDataWithBaseURL(null, encodeUri, "text/html", "utf-8", null);
            }
            catch
            {
                _errorOccuredCommand?.ExecuteAsync();
            }
        }

        private void OnRootViewAttachedToWindow(object sender, ViewAttachedToWindowEventArgs e)
        {
            // Unsubscribes itself first so the attach callback runs only once, then listens for
            // layout passes on the now attached view's observer.
            e.AttachedView.ViewAttachedToWindow -= OnRootViewAttachedToWindow;

            e.AttachedView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;
        }

        /// <summary>
        /// Worked example at density 2: a selfie card of 300 px and a document card of 361 px give
        /// a maxHeight of 361. The selfie card is set to 361 px and its Spacing grows by (int)(61 /
        /// 2.0) = 30, while the document card's difference is 0. The pixel difference is divided by
        /// density before it is added to Spacing, and any fraction is truncated.
        /// </summary>
        private void OnGlobalLayoutChanged(object sender, EventArgs e)
        {
            int selfieCardHeight = _selfieCard.Height;
            int documentCardHeight = _documentCard.Height;

            // Equal heights change nothing and keep the handler subscribed, so it runs again on
            // later layout passes until the heights differ and are matched.
            if (selfieCardHeight != documentCardHeight)
            {
                int maxHeight = Math.Max(selfieCardHeight, documentCardHeight);

                // LayoutParameters is reassigned after editing so that the new height takes effect
                // and a layout pass is requested.
                var selfieCardParams = _selfieCard.LayoutParameters;
                selfieCardParams.Height = maxHeight;
                _selfieCard.LayoutParameters = selfieCardParams;
                int selfieCardHeightDifference = (int)((maxHeight - selfieCardHeight) / Resources.DisplayMetrics.Density);
                _selfieCard.Spacing += selfieCardHeightDifference;

                var documentCard = _documentCard.LayoutParameters;
                documentCard.Height = maxHeight;
                _documentCard.LayoutParameters = documentCard;
                int documentCardHeightDifference = (int)((maxHeight - documentCardHeight) / Resources.DisplayMetrics.Density);
                _documentCard.Spacing += documentCardHeightDifference;

                // Detaches only after the heights have been equalized, and only from a live
                // observer. After that, later content changes that resize one card are no longer
                // matched.
                if (sender is ViewTreeObserver viewTreeObserver && viewTreeObserver.IsAlive)
                {
                    viewTreeObserver.GlobalLayout -= OnGlobalLayoutChanged;
                }
            }
        }
    }
}
