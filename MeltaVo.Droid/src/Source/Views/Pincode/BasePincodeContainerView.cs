/*
 * An abstract Android view base that hosts a pincode setup wizard in a ViewPager and keeps pager,
 * adapter and view model in step. Subclasses assign mViewPager, mPageAdapter and
 * mPagedFragmentsStepSpecs, then call PostCreate, which restores saved progress and subscribes to
 * page selection. Each selected page updates the view model position, can raise the adapter's
 * MaxEnabledPosition, and gets initial focus. OnProceedCalled moves forward one page,
 * OnSaveInstanceState writes the progress that PostCreate reads back, and OnDestroy detaches the
 * handlers.
 */
using System.Collections.Generic;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using MeltaVo.Core.Base.MvxWizard;
using MeltaVo.Core.ViewModels;
using MeltaVo.Droid.Source.Base.MvxFragments.Paged;
using MeltaVo.Droid.Source.Fragments;
using MeltaVo.Droid.Source.Fragments.Security.Setup;
using MeltaVo.Droid.Source.Widgets;

namespace MeltaVo.Droid.Source.Views.Pincode
{
	public abstract class BasePincodeContainerView<T> : BaseView<T> where T : BaseWizardPresentingViewModel
    {
        /// <summary>
        /// Key names come from the subclass constructor, so each subclass stores its current page
        /// and highest unlocked page under its own names in the saved-state bundle.
        /// </summary>
        protected readonly string BundleKeyProgress;
        protected readonly string BundleKeyMaxEnabled;

        /// <summary>
        /// Assigned by the subclass before PostCreate runs; most members here skip their work while
        /// these are null.
        /// </summary>
        protected ManagableViewPager mViewPager;
        protected List<MvxPagedFragmentInfo> mPagedFragmentsStepSpecs;
        protected MvxConfigurableFragmentedWizardViewPagerAdapter mPageAdapter;

        protected BasePincodeContainerView(string bundleKeyProgress, string bundleKeyMaxEnabled, int layoutResource)
            :base(layoutResource)
        {
            BundleKeyProgress = bundleKeyProgress;
            BundleKeyMaxEnabled = bundleKeyMaxEnabled;
        }

        /// <summary>
        /// Restores MaxEnabledPosition before moving the pager to the saved page. The PageSelected
        /// handler is attached only after that jump, so the restore's own page change is not routed
        /// to OnChangeFragmentStepSelected.
        /// </summary>
        protected void PostCreate(Bundle savedInstanceState)
        {
            // Bundle.GetInt returns 0 for an absent key, so a bundle without these keys restores
            // to page 0.
            if (savedInstanceState != null && RestoredData != null)
            {
                if (mPageAdapter != null)
                {
                    mPageAdapter.MaxEnabledPosition = RestoredData.GetInt(BundleKeyMaxEnabled);
                }

                if (mViewPager != null)
                {
                    var savedCurrentPosition = RestoredData.GetInt(BundleKeyProgress);
                    mViewPager.SetCurrentItem(savedCurrentPosition, false);
                }
            }

            if (mViewPager != null)
            {
                mViewPager.PageSelected += OnChangeFragmentStepSelected;
            }
        }

        /// <summary>
        /// Example: MaxEnabledPosition 1 and page 2 selected raises it to 2; selecting page 0
        /// afterwards leaves it at 2, because the limit only moves upward.
        /// </summary>
        private void OnChangeFragmentStepSelected(object sender, ViewPager.PageSelectedEventArgs selectionArguments)
        {
            ViewModel.UpdatePosition(selectionArguments.Position);

            if (mPageAdapter != null && mPageAdapter.MaxEnabledPosition < selectionArguments.Position)
            {
                mPageAdapter.MaxEnabledPosition = selectionArguments.Position;
            }
            EnsureEditFocus(selectionArguments.Position);

            // Each time page index 1 is selected, its fragment, if it is a PincodeSetupFragment,
            // has its pins cleared.
            if (mPageAdapter != null && selectionArguments.Position == 1)
            {
                var fragment = mPageAdapter.GetItem(selectionArguments.Position) as PincodeSetupFragment;
                fragment?.ClearPins();
            }
        }

        /// <summary>
        /// Finds the step spec at the pager position, which must be a valid index into the list.
        /// Only a fragment that is already cached and implements IFocussableFragment gets initial
        /// focus.
        /// </summary>
        protected void EnsureEditFocus(int position)
        {
            if (mPagedFragmentsStepSpecs == null)
            {
                return;
            }
            var info = mPagedFragmentsStepSpecs[position];
            if (info != null && info.CachedFragment != null)
            {
                if (info.CachedFragment is IFocussableFragment fragment)
                {
                    fragment.ApplyInitialFocus();
                }
            }
        }

        /// <summary>
        /// Unlocks the page after ToPosition and then animates to it; for example, ToPosition 0
        /// sets MaxEnabledPosition to 1 and shows page 1.
        /// </summary>
        protected void OnProceedCalled(object sender, WizardPositionChangedEventArgs args)
        {
            if (mPageAdapter != null)
            {
                mPageAdapter.MaxEnabledPosition = args.ToPosition + 1;
            }
            if (mViewPager != null)
            {
                mViewPager.SetCurrentItem(args.ToPosition + 1, true);
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            if (mPageAdapter != null)
            {
                outState.PutInt(BundleKeyMaxEnabled, mPageAdapter.MaxEnabledPosition);
            }
            if (mViewPager != null)
            {
                outState.PutInt(BundleKeyProgress, mViewPager.CurrentItem);
            }
            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// Only on the Confirm step, and only while no message is shown, does back move to the
        /// previous page instead of the base handling.
        /// </summary>
        public override bool HandleBackPress()
        {
            if (!MessageShown && !ActionMessageShown)
            {
                int currentPosition = mViewPager.CurrentItem;
                if (currentPosition == (int)PincodeSetupStep.Confirm)
                {
                    mViewPager.SetCurrentItem(currentPosition - 1, true);
                    return true; // We have handled the back-press ourselves. 
                }
            }
            return base.HandleBackPress();
        }

        public override Fragment GetCurrentlyShownFragment()
        {
            // Sadly, the FragmentManager isn't aware of the contained fragments, so we get those ourselves.
            if (mViewPager != null)
            {
                return mPageAdapter?.GetItem(mViewPager.CurrentItem);
            }

            return null;
        }

        /// <summary>
        /// Removes the handler added in PostCreate and the OnProceedCalled subscription on the view
        /// model before base teardown.
        /// </summary>
        protected override void OnDestroy()
        {
            mViewPager.PageSelected -= OnChangeFragmentStepSelected;
            if (ViewModel != null)
            {
                ViewModel.OnWizardProceed -= OnProceedCalled;
            }
            base.OnDestroy();
        }
    }
}
