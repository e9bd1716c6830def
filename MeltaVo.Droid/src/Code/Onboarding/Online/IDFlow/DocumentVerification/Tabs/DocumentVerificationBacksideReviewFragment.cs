/*
 * Shows a taken document photo for review in a web view, next to an image view sized to the chosen
 * document type. OnCreateView takes the view model's error and loaded commands, finds the views,
 * scrolls to the top, and configures the web view with a client that reports through those
 * commands. Only after that does it bind FilePathPhoto and the loader flag. Each non-null path
 * pushed by the binding loads a small HTML page embedding the local file and resizes the image
 * view. An exception while building or loading the page runs the error command.
 */
using Android.Runtime;
using Android.Webkit;
using Android.Widget;
using Android.Graphics;
using Android.Util;
using Android.Content.PM;
using Android.Content.Res;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Containers;
using MeltaVo.Droid.Code.UserVerification.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MileFen.Droid.Source.Atoms.ImageViews;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;

namespace MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.Tabs
{
    [Register ("meltavo.droid.code.onboarding.online.idflow.documentverification.tabs.DocumentVerificationBacksideReviewFragment"), MvxViewPagerFragmentPresentation (ViewPagerResourceId = Resource.Id.view_pager, ActivityHostViewModelType = typeof (DocumentVerificationTabBarViewModel))]
    public class DocumentVerificationBacksideReviewFragment : BaseTabFragment<DocumentVerificationBacksideReviewViewModel>
    {
        #region Private fields

        private View _rootView;
        private WebView _webView;
        private Card _pictureCard;
        private Card _verificationCard;
        private ImageView _imageView;
        private UserVerificationWebViewClient _webViewClient;
        /// <summary>
        /// Read once from the view model in OnCreateView and null if there was none. They are used
        /// by the web view client and by the catch in OpenFileFromPathInWebView.
        /// </summary>
        private IMvxAsyncCommand _errorOccuredCommand;
        private IMvxAsyncCommand _attachmentLoadedCorrectCommand;
        private string _filePathPhoto;
        private bool _loadingNotCompleted;
        #endregion

        #region Public Fields

        /// <summary>
        /// Set by the binding from the view model. A null value is stored but ignored, and each
        /// non-null value reloads the web view and resizes the image view.
        /// </summary>
        public string FilePathPhoto
        {
            get
            {
                return _filePathPhoto;
            }
            set
            {
                _filePathPhoto = value;

                if (_filePathPhoto != null)
                {
                    OpenFileFromPathInWebView();
                    UpdateImageViewLayoutParameters();
                }
            }
        }
        /// <summary>
        /// Bound to ShowBlockingLoader. The setter passes each value to the hosting tab bar
        /// activity's blocking loader presenter, tagged with this view model's type name, and only
        /// stores it when hosted elsewhere.
        /// </summary>
        public bool LoadingNotCompleted
        {
            get => _loadingNotCompleted;
            set
            {
                _loadingNotCompleted = value;

                if (Activity is DocumentVerificationTabBarActivity tabBarActivity)
                {
                    tabBarActivity.BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(DocumentVerificationBacksideReviewViewModel));
                }
            }
        }
        #endregion

        #region View lifecycle methods

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            this.EnsureBindingContextIsSet();

            _errorOccuredCommand = ViewModel?.ErrorOccuredWhileShowingAttachmentCommand;
            _attachmentLoadedCorrectCommand = ViewModel?.AttachmentLoadedCorrectCommand;

            _rootView = this.BindingInflate(Resource.Layout.fragment_document_verification_backside_review, null);
            _webView = _rootView.FindViewById<WebView>(Resource.Id.web_view_review_image);
            _pictureCard = _rootView.FindViewById<Card>(Resource.Id.picture_card);
            _verificationCard = _rootView.FindViewById<Card>(Resource.Id.verification_card);
            _imageView = _rootView.FindViewById<ImageView>(Resource.Id.review_image);

            var scrollViewReview = _rootView.FindViewById<ScrollView>(Resource.Id.scroll_view_review);
            // Each newly created view starts scrolled to the top.
            scrollViewReview.ScrollTo(0, 0);

            // SetBehaviour must run before SetDataBinding. Applying the binding can set
            // FilePathPhoto at once, and loading the page sets a property on the web view client.
            // Without the client that would throw, and the catch would report an error.
            SetBehaviour();
            SetDataBinding();

            return _rootView;
        }

        private void SetDataBinding()
        {
            var setOne = this.CreateBindingSet<DocumentVerificationBacksideReviewFragment, DocumentVerificationBacksideReviewViewModel>();
            setOne.Bind(this).For(view => view.FilePathPhoto).To(vm => vm.FilePathPhoto);
            setOne.Bind(this).For(p => p.LoadingNotCompleted).To(vm => vm.ShowBlockingLoader);
            setOne.Apply();
        }

        private void SetBehaviour()
        {
            // Het image formaat wordt aangepast in de webviewclient
            _webViewClient = new UserVerificationWebViewClient(_attachmentLoadedCorrectCommand, _errorOccuredCommand, isLandscapeImage: true, isSelfieImage: false);
            // The constructor's landscape flag is only a starting value; OpenFileFromPathInWebView
            // sets IsLandscapeImage again before every load.
            _webView.SetWebViewClient(_webViewClient);
            _webView.Settings.JavaScriptEnabled = true;
            _webView.Settings.SetSupportZoom(false);
            _webView.Settings.BuiltInZoomControls = false;
            _webView.Settings.AllowUniversalAccessFromFileURLs = true;
            _webView.Settings.AllowFileAccess = true;
            _webView.Settings.LoadWithOverviewMode = true;
            // Transparent to match the page body's transparent background colour.
            _webView.SetBackgroundColor(Android.Graphics.Color.Transparent);
            _pictureCard.Spacing = 0;
            _verificationCard.Spacing = 0;
        }

        #endregion

        #region Private methods

        private void UpdateImageViewLayoutParameters()
        {
            if (_imageView == null)
            {
                // Dit kan voorkomen in het geval van een IDCard, omdat de web view hier wordt gebruikt
                return;
            }

            // Passports get a fixed 300 dp height, for example 900 px at density 3; all other
            // types wrap the image's own height.
            if (OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport)
            {
                var minHeightInPixels = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 300, _imageView.Context.Resources.DisplayMetrics);
                _imageView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, minHeightInPixels);
            }
            else
            {
                _imageView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            }
        }

        private void OpenFileFromPathInWebView()
        {
            if (FilePathPhoto == null)
            {
                return;
            }

            if (base.Activity.RequestedOrientation == ScreenOrientation.Landscape)
            {
                // Bij een direct verkeerd gescande kaart (bijv. ID Beschikbaar) staat hier een landscape oriëntatie en dan cancelled
                // het view model gelijk weer, maar hierdoor gaat de scan dus niet open.

                return;
            }

            try
            {
                var contentUrl = "file:///" + FilePathPhoto;
                string html = string.Empty;
                // Identity cards stretch the image to full width and mark the client as landscape.
                // Every other type fills the height, centred, and is marked not landscape.
                if (OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.IdentityCard)
                {
                    html = string.Format("<html><body style='background-color: #00000000;margin:0'><img src='{0}' style='width:100%'/></body></html>", contentUrl);
                    _webViewClient.IsLandscapeImage = true;
                }
                else
                {
                    html = string.Format("<html><body style='background-color: #00000000;margin:0'><img src='{0}' style='height:100%; display: block; margin: 0 auto;'/></body></html>", contentUrl);
                    _webViewClient.IsLandscapeImage = false;
                }

                _webView.LoadDataWithBaseURL(null, html, "text/html", "utf-8", null);
            }
            catch
            {
                // Any exception while building or loading the page starts the error command
                // without awaiting it.
                _errorOccuredCommand?.ExecuteAsync();
            }
        }
        #endregion
    }
}
