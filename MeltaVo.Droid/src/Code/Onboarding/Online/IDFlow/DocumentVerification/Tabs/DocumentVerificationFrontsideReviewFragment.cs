/*
 * Shows the captured front-side photo for review in a WebView inside the document verification tab
 * pager. A binding pushes the view model's FilePathPhoto into the FilePathPhoto property. Its
 * setter sets the verification container's padding by document type and loads an HTML page that
 * embeds the image file. The WebView client receives the view model's loaded and error commands.
 * An exception caught while loading also runs the error command. ShowBlockingLoader drives the
 * host activity's blocking loader, as in the other tabs.
 */
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Containers;
using MeltaVo.Droid.Code.Common.TabBar;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;
using MeltaVo.Droid.Code.UserVerification.Common;

namespace MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.Tabs
{
	[MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.view_pager, ActivityHostViewModelType = typeof(DocumentVerificationTabBarViewModel))]
	[Register(nameof(DocumentVerificationFrontsideReviewFragment))]
	public class DocumentVerificationFrontsideReviewFragment : BaseTabFragment<DocumentVerificationFrontsideReviewViewModel>
	{
		private View _rootView;
		private WebView _webView;

		private Card _pictureCard;
		private Card _verificationCard;
		private Container _verificationContainer;

		private IMvxAsyncCommand _errorOccuredCommand;
		private IMvxAsyncCommand _attachmentLoadedCorrectCommand;

		private string _filePathPhoto;
		private bool _loadingNotCompleted;

		/// <summary>
		/// Null values are stored but ignored. Otherwise, a passport gets a top padding of 0 and
		/// any other document type gets 20, and then the image is loaded. The setter uses views
		/// that are found in OnCreateView before the binding is applied.
		/// </summary>
		public string FilePathPhoto
		{
			get => _filePathPhoto;
			set
			{
				_filePathPhoto = value;
				if (_filePathPhoto != null)
				{
					_verificationContainer.PaddingTop = 
						OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == Core.Code.Onboarding.Online.Common.IdentificationDocumentType.Passport ? 
						0 : 
						20;
					
					OpenFileFromPathInWebView();
				}
			}
		}

		public bool LoadingNotCompleted
		{
			get => _loadingNotCompleted;
			set
			{
				_loadingNotCompleted = value;

				if (Activity is DocumentVerificationTabBarActivity documentVerificationTabBarActivity)
				{
					documentVerificationTabBarActivity.BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(DocumentVerificationFrontsideReviewViewModel));
				}
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			this.EnsureBindingContextIsSet();

			// Both commands are read once here, before SetBehaviour passes them to the WebView
			// client, so later replacements on the view model are not picked up.
			_errorOccuredCommand = ViewModel?.ErrorOccuredWhileShowingAttachmentCommand;
			_attachmentLoadedCorrectCommand = ViewModel?.AttachmentLoadedCorrectCommand;

			_rootView = this.BindingInflate(Resource.Layout.DocumentVerificationFrontsideReviewFragment, null);
			_webView = _rootView.FindViewById<WebView>(Resource.Id.document_verification_frontside_review_fragment_web_view);
			_pictureCard = _rootView.FindViewById<Card>(Resource.Id.document_verification_frontside_review_fragment_picture_card);
			_verificationCard = _rootView.FindViewById<Card>(Resource.Id.document_verification_frontside_review_fragment_verification_card);
			_verificationContainer = _rootView.FindViewById<Container>(Resource.Id.document_verification_frontside_review_fragment_verification_container);
			var nestedScrollView = _rootView.FindViewById<AndroidX.Core.Widget.NestedScrollView>(Resource.Id.document_verification_frontside_review_nested_scroll_view);
			
			// Resets the scroll position to the top each time the view is created.
			nestedScrollView.ScrollTo(0, 0);
			
			SetBehaviour();

			SetDataBinding();

			return _rootView;
		}
		
		private void SetDataBinding()
		{
			var bindingSet = this.CreateBindingSet<DocumentVerificationFrontsideReviewFragment, DocumentVerificationFrontsideReviewViewModel>();
			// Applied after SetBehaviour, so the WebView client and settings are already in place
			// when the first photo path arrives.
			bindingSet.Bind(this).For(view => view.FilePathPhoto).To(vm => vm.FilePathPhoto);
			bindingSet.Bind(this).For(p => p.LoadingNotCompleted).To(vm => vm.ShowBlockingLoader);

			bindingSet.Apply();
		}

		private void SetBehaviour()
		{
			// The client is told the image is in landscape format and is not a selfie. It reports
			// success or failure through the two captured commands.
			_webView.SetWebViewClient(new UserVerificationWebViewClient(_attachmentLoadedCorrectCommand, _errorOccuredCommand, isLandscapeImage: true, isSelfieImage: false));
			_webView.Settings.JavaScriptEnabled = true;
			_webView.Settings.SetSupportZoom(false);
			_webView.Settings.BuiltInZoomControls = false;
			_webView.Settings.DisplayZoomControls = false;
			_webView.NestedScrollingEnabled = true;
			_webView.Settings.AllowUniversalAccessFromFileURLs = true;
			_webView.Settings.AllowFileAccess = true;
			_webView.Settings.LoadWithOverviewMode = true;
			_webView.SetBackgroundColor(Color.Transparent);

			_pictureCard.Spacing = 0;
			_verificationCard.Spacing = 0;
		}

		private void OpenFileFromPathInWebView()
		{
			// The page is not loaded when no path is set or when the activity has requested
			// landscape orientation.
			if (FilePathPhoto == null || Activity.RequestedOrientation == Android.Content.PM.ScreenOrientation.Landscape)
			{
				return;
			}

			try
			{
				var htmlData = string.Format("{0}", "file:///" + FilePathPhoto);
				// The image is scaled to the WebView's width, with zero margin and a transparent
				// background, so only the photo shows on the card.
				string htmlText = string.Format("<html><body style='background-color: #00000000;margin:0'><img src='{0}' style='width:100%'/></body></html>", htmlData);

				_webView.LoadDataWithBaseURL(null, htmlText, "text/html", "utf-8", null);
			}
			catch
			{
				// Any exception from building or loading the page runs the error command without
				// awaiting it.
				_errorOccuredCommand?.ExecuteAsync(null);
			}
		}
	}
}
