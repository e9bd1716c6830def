/*
 * Shows the front camera inside a tab, hands each captured JPEG to the view model as a cached
 * file, and sizes a face overlay over the preview. OnCreateView inflates the layout, selects the
 * front lens and gives the view model a capture delegate. Tab visibility, not the fragment
 * lifecycle, opens and closes the camera, after a permission check. Photo bytes come back through
 * the camera's Photo event, are written to a file and passed to PhotoTakenCommand. A global layout
 * listener resizes the overlay until the camera width settles.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.UserVerification.Common;

using MvvmCross.Platforms.Android.Presenters.Attributes;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.TabBar;
using MeltaVo.Core.Code.Common;
using DeviceOrientationEventListener = MeltaVo.Droid.Code.UserVerification.Common.DeviceOrientationEventListener;
using MeltaVo.Droid.Code.Utils;
using Microsoft.Maui.ApplicationModel;
using CameraOnlineDroid = MeltaVo.Droid.Code.Onboarding.Online.Common.Camera.CameraDroid;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Utils;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Molecules.Cards;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MeltaVo.Droid.Code.Onboarding.Online.IDFlow.SelfieVerification.Tabs
{
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.lockable_view_pager_tabbar_container, ActivityHostViewModelType = typeof(SelfieVerificationTabBarViewModel))]
    [Android.Runtime.Register("meltavo.droid.code.onboarding.online.idflow.selfieverification.tabs.SelfieVerificationCameraFragment")]
    public class SelfieVerificationCameraFragment : BaseTabFragment<SelfieVerificationCameraViewModel>
    {
        private View _rootView;
        private CameraOnlineDroid _cameraDroid;
        private DeviceOrientationEventListener _deviceOrientationEventListener;
        private DetectedDeviceOrientation _detectedDeviceOrientation;
        private Card _descriptionCard;
        private ImageView _selfieOverlay;
        private View _top_selfie_relative_layout;
        private View _bottom_textfield_relativelayout;
        /// <summary>
        /// Counts layout passes in which the camera has a non-zero size; the overlay is only sized
        /// from the second such pass on.
        /// </summary>
        private int _globalLayoutTriggeredCount = 0;
        /// <summary>
        /// Starts at zero, and the camera width is non-zero on the first sizing pass, so the
        /// listener cannot unhook before a second sizing pass.
        /// </summary>
        private int _globalLayoutPreviousWidth;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The binding context is set before ViewModel and BindingInflate are used below.
            this.EnsureBindingContextIsSet();

            // The view model triggers capture through this delegate.
            ViewModel.TakePhoto = OnTakePhoto;

            _rootView = this.BindingInflate(Resource.Layout.fragment_selfie_verification_camera, null);
            _cameraDroid = _rootView.FindViewById<CameraOnlineDroid>(Resource.Id.camera);
            _selfieOverlay = _rootView.FindViewById<ImageView>(Resource.Id.selfieOverlay);
            // The texture has no surface yet, so the open inside returns early and the front lens
            // is kept for the open that OnResume or the surface callback triggers later.
            _cameraDroid.SetCameraOption(Onboarding.Online.Common.Camera.CameraOptions.Front);
            // Only stores the latest detected orientation in a field.
            _deviceOrientationEventListener = new DeviceOrientationEventListener(Context, detectedDeviceOrientation =>
            {
                _detectedDeviceOrientation = detectedDeviceOrientation;
            });

            // GlobalLayout is only hooked after the view is attached, so the camera's size is
            // known when the overlay is laid out.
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
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            // Visibility of this tab page drives the camera: becoming visible opens it and
            // becoming hidden closes it.
            UpdateCameraState(menuVisible);
        }

        public override void OnResume()
        {
            base.OnResume();

            // The orientation listener follows the fragment lifecycle, while the camera follows
            // tab visibility.
            _deviceOrientationEventListener?.Enable();
        }

        public override void OnPause()
        {
            base.OnPause();

            _deviceOrientationEventListener?.Disable();
        }

        /// <summary>
        /// Checks camera permission off the main thread and opens or closes the camera only when it
        /// is granted. Without permission a hide does not pause the camera either.
        /// </summary>
        private void UpdateCameraState(bool isFragmentVisible)
        {
            Task.Run(async () =>
            {
                // Only reads the current status; it does not ask the user for permission.
                var permissionStatus = await Permissions.CheckStatusAsync<Microsoft.Maui.ApplicationModel.Permissions.Camera>();
                if (permissionStatus is not PermissionStatus.Granted)
                    return;

                // The camera is a view, so its calls are made back on the main thread.
                ThreadHelper.InvokeOnMainThread(() =>
                {
                    if (isFragmentVisible)
                    {
                        if (_cameraDroid is not null)
                        {
                            // Removing before adding keeps a single handler however often
                            // visibility toggles.
                            _cameraDroid.Photo -= OnPhotoMade;
                            _cameraDroid.Photo += OnPhotoMade;
                            // CameraDroid ignores a repeated OnResume until OnPause, so repeated
                            // visible signals do not reopen the camera.
                            _cameraDroid.OnResume();
                        }
                    }
                    else
                    {
                        if (_cameraDroid is not null)
                        {
                            _cameraDroid.Photo -= OnPhotoMade;
                            // The handler comes off before closing, so a photo that arrives while
                            // hidden is not forwarded.
                            _cameraDroid.OnPause();
                        }
                    }
                });
            });
        }

        private async Task OnTakePhoto()
        {
            // The returned task completes once the capture request is sent; the bytes arrive later
            // in OnPhotoMade.
            await _cameraDroid?.TakePhoto(ViewModel.FileName);
        }

        /// <summary>
        /// async void handler: any exception here is not seen by the caller.
        /// </summary>
        private async void OnPhotoMade(object sender, byte[] data)
        {
            // The bytes are cached under the view model's file name, and the resulting path is
            // what the command receives.
            var filePath = await OnlineOnboardingFileCacheUtils.GetFilePathForByteArray(data, ViewModel.FileName);
            await ViewModel.PhotoTakenCommand.ExecuteAsync(filePath);
        }

        private void OnRootViewAttachedToWindow(object sender, View.ViewAttachedToWindowEventArgs e)
        {
            // Unhooking keeps this a one-time step before the layout listener takes over.
            e.AttachedView.ViewAttachedToWindow -= OnRootViewAttachedToWindow;
            e.AttachedView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;
        }

        /// <summary>
        /// Sizes the face overlay to 95% of the camera's short side, keeping its own aspect ratio
        /// and never taller than the camera. It starts on the second layout with a non-zero size
        /// and unhooks once the width is the same on two passes in a row. For example, a 1080x1920
        /// view gives an overlay 1026 wide.
        /// </summary>
        private void OnGlobalLayoutChanged(object sender, EventArgs e)
        {
            if (_cameraDroid.Width != 0 && _cameraDroid.Height != 0)
            {
                _globalLayoutTriggeredCount++;
            }

            if (_globalLayoutTriggeredCount > 1)
            {
                var imageLayoutParams = _selfieOverlay.LayoutParameters;
                int imageColumnWidth = _selfieOverlay.Drawable.IntrinsicWidth;
                int imageRowWidth = _selfieOverlay.Drawable.IntrinsicHeight;
                // Despite its name, this holds the drawable's intrinsic height.
                float aspectRatio = (float)imageRowWidth / imageColumnWidth;
                int shortSide = Math.Min(_cameraDroid.Width, _cameraDroid.Height);

                imageLayoutParams.Width = (int)(shortSide * 0.95f);
                imageLayoutParams.Height = (int)Math.Min(imageLayoutParams.Width * aspectRatio, _cameraDroid.Height);
                _selfieOverlay.LayoutParameters = imageLayoutParams;

                // The same width on two sizing passes in a row means the layout has settled, so
                // later passes are no longer handled.
                if (_globalLayoutPreviousWidth == _cameraDroid.Width)
                {
                    if (sender is ViewTreeObserver observer && observer.IsAlive)
                    {
                        observer.GlobalLayout -= OnGlobalLayoutChanged;
                    }
                }
                _globalLayoutPreviousWidth = _cameraDroid.Width;
            }
        }
    }
}
