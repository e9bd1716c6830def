/*
 * Shows a tab page of the document verification tab bar whose three image containers are kept at a
 * card shape. OnCreateView inflates the layout with bindings, finds the containers and the first
 * image, and adds a global layout listener that OnDestroy removes. On each layout pass the
 * listener sizes all three containers from the first image's width.
 */
using Android.Runtime;
using Android.Widget;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.Tabs;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Atoms.ImageViews;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;

namespace MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.Tabs
{
    [Register ("meltavo.droid.code.onboarding.online.idflow.documentverification.tabs.DocumentVerificationCriteriaFragment"), MvxViewPagerFragmentPresentation (ViewPagerResourceId = Resource.Id.view_pager, ActivityHostViewModelType = typeof (DocumentVerificationTabBarViewModel))]
    public class DocumentVerificationCriteriaFragment : BaseTabFragment<DocumentVerificationCriteriaViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The binding context must exist before BindingInflate so the layout's bindings have a
            // view model.
            this.EnsureBindingContextIsSet();

            _rootView = this.BindingInflate(Resource.Layout.fragment_document_verification_criteria, null);
            _imageContainerOne = _rootView.FindViewById<Container>(Resource.Id.image_container_one);
            _imageContainerTwo = _rootView.FindViewById<Container>(Resource.Id.image_container_two);
            _imageContainerThree = _rootView.FindViewById<Container>(Resource.Id.image_container_three);
            _imageViewOne = _rootView.FindViewById<ImageView>(Resource.Id.image_one);

            SetBehaviour();

            return _rootView;
        }

        private void SetBehaviour()
        {
            if (_rootView != null)
            {
                _rootView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (_rootView != null)
            {
                _rootView.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChanged;
            }
        }

        /// <summary>
        /// Runs on every layout pass once the first image has a width. All three containers get
        /// height = width / 1.4, for example a 280 px width gives 200 px; only while container one's
        /// height differs, so the layout the new parameters cause does not set them again and loop.
        /// </summary>
        private void OnGlobalLayoutChanged(object sender, System.EventArgs e)
        {
            // The height is compared on the layout parameters rather than the measured height, so
            // the check stops passing as soon as the new parameters are assigned, without waiting
            // for a layout.
            if (_imageViewOne.Width != 0 && _imageContainerOne.LayoutParameters.Height != (int)(_imageViewOne.Width / 1.4))
            {
                var cardRatio = 1.4;
                int widthInPixels = _imageViewOne.Width;
                double heightInPixels = widthInPixels / cardRatio;

                // The second and third containers read container one's width after its parameters
                // were replaced, but that width was copied unchanged, so all three match. The new
                // LinearLayout.LayoutParams drop any margins or weight the layout had set.
                _imageContainerOne.LayoutParameters = new LinearLayout.LayoutParams(_imageContainerOne.LayoutParameters.Width, (int) heightInPixels);
                _imageContainerTwo.LayoutParameters = new LinearLayout.LayoutParams(_imageContainerOne.LayoutParameters.Width, (int) heightInPixels);
                _imageContainerThree.LayoutParameters = new LinearLayout.LayoutParams(_imageContainerOne.LayoutParameters.Width, (int) heightInPixels);
            }
        }

        #region Private Fields

        private View _rootView;
        private Container _imageContainerOne;
        private Container _imageContainerTwo;
        private Container _imageContainerThree;
        private ImageView _imageViewOne;

        #endregion
    }
}
