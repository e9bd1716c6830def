/*
 * Runs the tab that photographs the front of the chosen identification document. OnCreateView
 * gives the view model a TakePhoto delegate that shows the blocking loader and asks CameraDroid
 * for a picture. The camera's Photo event then caches the bytes to a file and sends the path, the
 * camera width and the overlay border thicknesses to PhotoTakenCommand. SetMenuVisibility resumes
 * or pauses the camera as the page is shown or hidden, but only after camera permission is
 * confirmed. A global layout listener sizes the overlay to the camera view and sets the
 * transparent cutout's height from the document type.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Microsoft.Maui.ApplicationModel;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Plugin.Color.Platforms.Android;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.Common.Camera;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;
using AView = Android.Views.View;

namespace MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.Tabs
{
	[MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.view_pager, ActivityHostViewModelType = typeof(DocumentVerificationTabBarViewModel))]
	[Register(nameof(DocumentVerificationFrontsideCameraFragment))]
	public class DocumentVerificationFrontsideCameraFragment : BaseTabFragment<DocumentVerificationFrontsideCameraViewModel>
    {
		/// <summary>
		/// Static, so the value is shared by every instance. It becomes true when a photo arrives
		/// and false when the camera is paused because the page was hidden.
		/// </summary>
		public static bool PhotoTaken;

		private AView _rootView;
        private CameraDroid _cameraDroid;

        private LinearLayout _viewOverlay;
        private LinearLayout _overlayBorderLeft;
        private LinearLayout _overlayBorderTop;
        private LinearLayout _overlayBorderRight;
        private LinearLayout _overlayBorderBottom;
        private LinearLayout _overlayCenterTransparent;

		private MileFen.Droid.Source.Atoms.TextFields.BodyMTextField _textFieldInstructions;

		private bool _loadingNotCompleted;

		/// <summary>
		/// Bound to the view model's ShowBlockingLoader. Each change is passed to the host
		/// activity's blocking loader under this view model's type name.
		/// </summary>
		public bool LoadingNotCompleted
		{
			get => _loadingNotCompleted;
			set
			{
				_loadingNotCompleted = value;

				if (Activity is DocumentVerificationTabBarActivity documentVerificationTabBarActivity)
				{
					documentVerificationTabBarActivity.BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(DocumentVerificationFrontsideCameraViewModel));
				}
			}
		}


		public override AView OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            this.EnsureBindingContextIsSet();

            // Assigned before any view exists, so the delegate must not be invoked before
            // _cameraDroid is found below.
            ViewModel.TakePhoto = OnTakePhoto;

            _rootView = this.BindingInflate(Resource.Layout.DocumentVerificationFrontsideCameraFragment, null);
			_cameraDroid = _rootView.FindViewById<CameraDroid>(Resource.Id.document_verification_frontside_camera_camera_view);
            _viewOverlay = _rootView.FindViewById<LinearLayout>(Resource.Id.document_verification_frontside_camera_view_overlay);
            _overlayBorderLeft = _rootView.FindViewById<LinearLayout>(Resource.Id.document_verification_frontside_camera_view_overlay_border_left);
            _overlayBorderTop = _rootView.FindViewById<LinearLayout>(Resource.Id.document_verification_frontside_camera_view_overlay_border_top);
            _overlayBorderRight = _rootView.FindViewById<LinearLayout>(Resource.Id.document_verification_frontside_camera_view_overlay_border_right);
            _overlayBorderBottom = _rootView.FindViewById<LinearLayout>(Resource.Id.document_verification_frontside_camera_view_overlay_border_bottom);
            _overlayCenterTransparent = _rootView.FindViewById<LinearLayout>(Resource.Id.document_verification_frontside_camera_view_overlay_center_transparent);
			_textFieldInstructions = _rootView.FindViewById<MileFen.Droid.Source.Atoms.TextFields.BodyMTextField>(Resource.Id.document_verification_frontside_camera_text_field_instructions);

			SetStyling();

            SetBehaviour();

			SetDataBinding();

			return _rootView;
        }

		public override void OnDestroy()
		{
			base.OnDestroy();

			// Removes the layout listener that SetBehaviour attached to the same root view.
			if (_rootView != null)
			{
				_rootView.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChanged;
			}
		}

		public override void SetMenuVisibility(bool menuVisible)
		{
			base.SetMenuVisibility(menuVisible);

			// The pager reports page visibility through this call, and the camera follows it.
			UpdateCameraState(menuVisible);
		}

		private void SetStyling()
		{
			_textFieldInstructions.TextAlignment = MileFen.Core.Enums.TextAlignment.Center;

			var pageColor = ViewModel.PageBackgroundColor.ToNativeColor();
			// Keeps the page background's RGB values but sets alpha to 153, so the four border
			// strips only partly cover the camera preview.
			var border = new Android.Graphics.Color(pageColor.R, pageColor.G, pageColor.B, 153);
			
			_overlayBorderLeft.SetBackgroundColor(border);
			_overlayBorderTop.SetBackgroundColor(border);
			_overlayBorderRight.SetBackgroundColor(border);
			_overlayBorderBottom.SetBackgroundColor(border);
		}

        private void SetBehaviour()
        {
            if (_rootView != null)
            {
                _rootView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;
            }
        }

		private void SetDataBinding()
		{
			var bindingSet = this.CreateBindingSet<DocumentVerificationFrontsideCameraFragment, DocumentVerificationFrontsideCameraViewModel>();

			bindingSet.Bind(this).For(p => p.LoadingNotCompleted).To(vm => vm.ShowBlockingLoader);

			bindingSet.Apply();
		}

        private void OnGlobalLayoutChanged(object sender, EventArgs e)
        {
			// First pass: resize the overlay to match the camera view and center it, then return.
			// The cutout is measured on a later layout pass, after the new size has been applied.
			if (_cameraDroid.Width != 0)
			{
				if (_viewOverlay.Width != _cameraDroid.Width || _viewOverlay.Height != _cameraDroid.Height)
				{
					var parameters = new RelativeLayout.LayoutParams(_cameraDroid.Width, _cameraDroid.Height);
					parameters.AddRule(LayoutRules.CenterInParent);

					_viewOverlay.LayoutParameters = parameters;
					return;
				}
			}

			// Height per width unit of the transparent cutout: 0.704 for Passport,
			// 0.630607476635514 for DrivingLicense, and 1.0 for any other type. For a width of
			// 1000, a passport gives 704 and a driving license gives 630 after truncation to int.
			if (_overlayCenterTransparent.Width != 0)
			{
				var multiplier = 1.0d;
				if (OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == Core.Code.Onboarding.Online.Common.IdentificationDocumentType.Passport)
				{
					multiplier = 0.704d;
				}
				else if (OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == Core.Code.Onboarding.Online.Common.IdentificationDocumentType.DrivingLicense)
				{
					multiplier = 0.630607476635514d;
				}

				var width = _overlayCenterTransparent.Width;
				var height = width * multiplier;

				// Layout params are replaced only when the height differs. Setting them triggers
				// another layout and calls this listener again, and the equality check ends that
				// cycle.
				if (_overlayCenterTransparent.Height != (int)height)
				{
					// Matches the parent's width at the computed height, with a layout weight of
					// 1.
					_overlayCenterTransparent.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)height, 1);
				}
			}
        }

		private void UpdateCameraState(bool isFragmentVisible)
		{
			// The permission check runs on a background task that is not awaited. Without camera
			// permission the method returns and leaves the camera in its previous state.
			_ = System.Threading.Tasks.Task.Run(async () =>
			{
				var newestStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();

				if (newestStatus != PermissionStatus.Granted)
				{
					return;
				}

				Action updateCameraAction = () =>
				{
					if (isFragmentVisible)
					{
						if (_cameraDroid != null)
						{
							// Removing the handler before adding it keeps exactly one
							// subscription, even when visibility is reported as true several times
							// in a row.
							_cameraDroid.Photo -= OnPhotoMade;
							_cameraDroid.Photo += OnPhotoMade;
							_cameraDroid.OnResume();
						}
					}
					else
					{
						if (_cameraDroid != null)
						{
							_cameraDroid.Photo -= OnPhotoMade;
							_cameraDroid.OnPause();
							PhotoTaken = false;
						}
					}
				};
				// Camera and view calls are marshalled back to the main thread, because the lambda
				// runs on a pool thread.
				ThreadHelper.InvokeOnMainThread(updateCameraAction);
			});
		}

		private async Task OnTakePhoto()
		{
			// Shows the blocking loader through the binding before the capture. Nothing in this
			// file sets it back to false.
			ViewModel.ShowBlockingLoader = true;
			await _cameraDroid.TakePhoto(ViewModel.FileName);
		}

		/// <summary>
		/// An async void event handler, so exceptions from caching or from the command are not
		/// returned to CameraDroid.
		/// </summary>
		private async void OnPhotoMade(object sender, byte[] data)
        {
			PhotoTaken = true;
			string filePath = await OnlineOnboardingFileCacheUtils.GetFilePathForByteArray(data, ViewModel.FileName);
            // Sends the cached file path, the camera's measured width, the thinner of the left and
            // right borders, and the thinner of the top and bottom borders. Together these give
            // the cutout's insets within the camera image.
            await ViewModel.PhotoTakenCommand.ExecuteAsync((filePath, _cameraDroid.MeasuredWidth, Math.Min(_overlayBorderLeft.Width, _overlayBorderRight.Width), Math.Min(_overlayBorderTop.Height, _overlayBorderBottom.Height)));
		}
    }
}
