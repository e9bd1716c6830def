/*
 * Runs a camera preview tab inside the document verification tab bar and draws a translucent frame
 * over it, with a clear centre window shaped to the chosen identification document type.
 * OnCreateView gives the view model its TakePhoto callback, finds the overlay views, converts the
 * border widths to pixels, then styles the frame, hooks the layout listener and binds the loader
 * flag. Layout passes resize the frame one step at a time. Visibility changes resume or pause the
 * camera. A photo request ends in the camera's Photo event, which caches the bytes and hands the
 * file path and the frame's pixel geometry to the view model.
 */
using System;
using System.Threading.Tasks;
using Android.Runtime;
using Android.Views;
using Microsoft.Maui.ApplicationModel;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Plugin.Color.Platforms.Android;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.Common.Camera;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;
using Android.OS;
using Android.Widget;
using Android.Util;
using Android.Runtime;
using Android.Content.Res;
using Android.Graphics;
using Android.Widget;
using MileFen.Core.Utils;
using MileFen.Droid.Source.Atoms.TextFields;

namespace MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.Tabs
{
    [Register ("meltavo.droid.code.onboarding.online.idflow.documentverification.tabs.DocumentVerificationBacksideCameraFragment"), MvxViewPagerFragmentPresentation (ViewPagerResourceId = Resource.Id.view_pager, ActivityHostViewModelType = typeof (DocumentVerificationTabBarViewModel))]
    public class DocumentVerificationBacksideCameraFragment : BaseTabFragment<DocumentVerificationBacksideCameraViewModel>
    {
        /// <summary>
        /// Static, so every instance of this fragment shares it; it is set true when a photo
        /// arrives and reset to false when the tab is hidden while a camera view exists.
        /// </summary>
        public static bool PhotoTaken;
        private View _rootView;
        private CameraDroid _cameraDroid;
        /// <summary>
        /// Pixel widths converted from dp once in OnCreateView, so they depend on screen density:
        /// at density 2, 20 dp gives 40 px for identity cards and 50 dp gives 100 px for passports.
        /// </summary>
        private int _widthInPixelsBorderLeftAndRightIdCard;
        private int _widthInPixelsBorderLeftAndRightPassport;
        private bool _loadingNotCompleted;
        /// <summary>
        /// Bound to the view model's ShowBlockingLoader. The setter stores each value and, only
        /// when hosted by the document verification tab bar activity, passes it to that activity's
        /// blocking loader presenter, tagged with this view model's type name.
        /// </summary>
        public bool LoadingNotCompleted
        {
            get => _loadingNotCompleted;
            set
            {
                _loadingNotCompleted = value;

                if (Activity is DocumentVerificationTabBarActivity tabBarActivity)
                {
                    tabBarActivity.BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(DocumentVerificationBacksideCameraViewModel));
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Must run before ViewModel is touched and before BindingInflate, so the layout's
            // bindings have a context; the view from the base call is discarded.
            this.EnsureBindingContextIsSet();

            // Lets the view model's own take-photo action reach the native camera through
            // OnTakePhoto.
            ViewModel.TakePhoto = OnTakePhoto;

            _rootView = this.BindingInflate(Resource.Layout.fragment_document_verification_backside_camera, null);
            _cameraDroid = _rootView.FindViewById<CameraDroid>(Resource.Id.document_verification_camera_preview);
            _viewOverlay = _rootView.FindViewById<LinearLayout>(Resource.Id.layout_overlay_view);
            _overlayBorderLeft = _rootView.FindViewById<LinearLayout>(Resource.Id.layout_overlay_border_left);
            _overlayBorderTop = _rootView.FindViewById<LinearLayout>(Resource.Id.layout_overlay_border_top);
            _overlayBorderRight = _rootView.FindViewById<LinearLayout>(Resource.Id.layout_overlay_border_right);
            _overlayBorderBottom = _rootView.FindViewById<LinearLayout>(Resource.Id.layout_overlay_border_bottom);
            _overlayCenterTransparent = _rootView.FindViewById<LinearLayout>(Resource.Id.layout_overlay_center_transparent);
            _textFieldInstructions = _rootView.FindViewById<BodyMTextField>(Resource.Id.overlay_text_field_instructions);
            _widthInPixelsBorderLeftAndRightPassport = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 50, Context.Resources.DisplayMetrics);
            _widthInPixelsBorderLeftAndRightIdCard = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 20, Context.Resources.DisplayMetrics);

            SetStyling();
            SetBehaviour();
            SetDataBinding();

            return _rootView;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (_rootView != null)
            {
                // Removes the listener added in SetBehaviour, so the root view's layout passes no
                // longer call into this destroyed fragment.
                _rootView.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChanged;
            }
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            // true resumes the camera preview and false pauses it.
            UpdateCameraState(menuVisible);
        }

        #region Behaviour

        private void SetStyling()
        {
            _textFieldInstructions.TextAlignment = MileFen.Core.Enums.TextAlignment.Center;

            var color = ViewModel.PageBackgroundColor.ToNativeColor();
            var opacity = 40;
            // With opacity 40 this gives (100 - 40) * 255 / 100 = 153, so the borders use the page
            // background colour at alpha 153 of 255 and the preview shows through them.
            var alphaValue = (100 - opacity) * 255.0 / 100.0;
            var overlayColor = new Android.Graphics.Color((int)color.R, (int)color.G, (int)color.B, (int) alphaValue);

            _overlayBorderLeft.SetBackgroundColor(overlayColor);
            _overlayBorderTop.SetBackgroundColor(overlayColor);
            _overlayBorderRight.SetBackgroundColor(overlayColor);
            _overlayBorderBottom.SetBackgroundColor(overlayColor);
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
            var set = this.CreateBindingSet<DocumentVerificationBacksideCameraFragment, DocumentVerificationBacksideCameraViewModel>();
            set.Bind(this).For(p => p.LoadingNotCompleted).To(vm => vm.ShowBlockingLoader);
            set.Apply();
        }

        /// <summary>
        /// Sizes the overlay in three steps. Each step returns right after it changes layout
        /// parameters, and the layout pass this causes runs the handler again for the next step.
        /// First the side borders get their pixel width, then the overlay is matched to the preview
        /// size, then the clear centre gets its height from its width. Each step acts only while
        /// the current size differs, so the passes stop once all three match.
        /// </summary>
        private void OnGlobalLayoutChanged(object sender, EventArgs e)
        {
            // Border widths are set only after both borders have been laid out with a height and
            // while the fragment still has a context.
            if (_overlayBorderLeft.Height != 0 && _overlayBorderRight.Height != 0 && Context != null)
            {
                // Passports get the wider border. Every other document type, not only identity
                // cards, gets the narrower one.
                if (OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport)
                {
                    if (_overlayBorderLeft.Width != _widthInPixelsBorderLeftAndRightPassport)
                    {
                        _overlayBorderLeft.LayoutParameters = new LinearLayout.LayoutParams(_widthInPixelsBorderLeftAndRightPassport, ViewGroup.LayoutParams.MatchParent);
                        _overlayBorderRight.LayoutParameters = new LinearLayout.LayoutParams(_widthInPixelsBorderLeftAndRightPassport, ViewGroup.LayoutParams.MatchParent);
                        return;
                    }
                }
                else
                {
                    if (_overlayBorderLeft.Width != _widthInPixelsBorderLeftAndRightIdCard)
                    {
                        _overlayBorderLeft.LayoutParameters = new LinearLayout.LayoutParams(_widthInPixelsBorderLeftAndRightIdCard, ViewGroup.LayoutParams.MatchParent);
                        _overlayBorderRight.LayoutParameters = new LinearLayout.LayoutParams(_widthInPixelsBorderLeftAndRightIdCard, ViewGroup.LayoutParams.MatchParent);
                        return;
                    }
                }
            }

            if (_cameraDroid.Width != 0)
            {
                // Makes the overlay exactly as large as the preview and centres it, so the frame
                // lines up with the camera image.
                if (_viewOverlay.Width != _cameraDroid.Width || _viewOverlay.Height != _cameraDroid.Height)
                {
                    RelativeLayout.LayoutParams relativeLayoutParameters = new RelativeLayout.LayoutParams(_cameraDroid.Width, _cameraDroid.Height);
                    relativeLayoutParameters.AddRule(LayoutRules.CenterInParent);
                    _viewOverlay.LayoutParameters = relativeLayoutParameters;
                    return;
                }
            }

            if (_overlayCenterTransparent.Width != 0)
            {
                // Height-to-width factor of the clear window; types other than passport and
                // identity card keep 1, which gives a square. For example, a 400 px wide window
                // gets 400 * 0.6306... = 252 px for an identity card and 568 px for a passport.
                double idCardRatio = 1;
                if (OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport)
                {
                    idCardRatio = 1.4204545454545454;
                }
                else if (OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.IdentityCard)
                {
                    idCardRatio = 0.63060747663551401;
                }
                
                int pixelWidthVerticalSquare = _overlayCenterTransparent.Width; // Width is the minimum edge width for this view
                double pixelHeightVerticalSquareHeight = pixelWidthVerticalSquare * idCardRatio;    
                
                // Compares against the truncated height, so a window already at that height is
                // left alone and triggers no further layout.
                if (_overlayCenterTransparent.Height != (int) pixelHeightVerticalSquareHeight)
                {
                    _overlayCenterTransparent.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, (int) pixelHeightVerticalSquareHeight, 1);
                }
            }
        }

        /// <summary>
        /// Pauzeert/herstart de camera.
        /// Kij voor het volgende bestand: <see cref="CameraDroid.OnResume"/>.
        /// </summary>
        /// <param name="isFragmentVisible">Of het fragment zichtbaar is of niet.</param>
        private void UpdateCameraState(bool isFragmentVisible)
        {
            // Permission is checked off the main thread and the camera calls are posted back to
            // it. Without permission nothing happens, so the camera is neither resumed nor paused.
            Task.Run
            (
                async () =>
                {
                    PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Camera>();

                    if (status != PermissionStatus.Granted)
                    {
                        return; // Check eerst de rechten voordat de photo in een eventuele exception gooit als de recht worden gesloopt op een later punt
                    }

                    ThreadHelper.InvokeOnMainThread
                    (
                        () =>
                        {
                            if (isFragmentVisible)
                            {
                                if (_cameraDroid != null)
                                {
                                    // Removing before adding keeps a single OnPhotoMade
                                    // subscription when the tab is shown more than once.
                                    _cameraDroid.Photo -= OnPhotoMade;
                                    _cameraDroid.Photo += OnPhotoMade;
                                    _cameraDroid.OnResume();
                                }
                            }
                            else
                            {
                                if (_cameraDroid != null)
                                {
                                    // Detaching first means a photo that arrives after the tab is
                                    // hidden no longer reaches OnPhotoMade.
                                    _cameraDroid.Photo -= OnPhotoMade;
                                    _cameraDroid.OnPause();
                                    
                                    PhotoTaken = false;
                                }
                            }
                        }
                    );
                }
            );
        }

        #endregion

        #region Events

        private async Task OnTakePhoto()
        {
            // Turns the blocking loader on before the capture starts; the photo bytes themselves
            // come back through the camera's Photo event, handled by OnPhotoMade.
            ViewModel.ShowBlockingLoader = true;
            await _cameraDroid.TakePhoto(ViewModel.FileName);
        }

        private async void OnPhotoMade(object sender, byte[] data)
        {
            PhotoTaken = true;

            string filePath = await OnlineOnboardingFileCacheUtils.GetFilePathForByteArray(data, ViewModel.FileName); 
            // The tuple holds the cached path, the preview width, the left border width and the
            // top border height. Because the overlay is sized to the preview, the two border sizes
            // are the pixel offsets of the clear window inside the preview.
            await ViewModel.PhotoTakenCommand.ExecuteAsync(Tuple.Create(filePath, _cameraDroid.Width, _overlayBorderLeft.Width, _overlayBorderTop.Height));
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// Overlay views that SetStyling tints and OnGlobalLayoutChanged resizes.
        /// </summary>
        private LinearLayout _viewOverlay;
        private LinearLayout _overlayBorderLeft;
        private LinearLayout _overlayBorderTop;
        private LinearLayout _overlayBorderRight;
        private LinearLayout _overlayBorderBottom;
        private LinearLayout _overlayCenterTransparent;
        private BodyMTextField _textFieldInstructions;

        #endregion
    }
}
