/*
 * Drives a wizard for recovering a login by turning each step view model of
 * ForgotLoginWizardViewModel into a ViewPager page, either a ForgotLoginFragment or a
 * ConfirmationFragment. Swiping is off, so the pager moves forward only when the view model raises
 * OnWizardProceed, which unlocks the next page and scrolls to it. Page changes are reported back
 * through UpdatePosition. The current page index is saved in the instance state and reapplied on
 * recreation. The adapter can only be built once the view model's InitializeTask has completed.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using MeltaVo.Core.Base.MvxWizard;
using MeltaVo.Core.SubViewModels.ForgotLogin;
using MeltaVo.Core.ViewModels;
using MeltaVo.Core.ViewModels.ForgotLogin;
using MeltaVo.Droid.Source.Base.MvxFragments.Paged;
using MeltaVo.Droid.Source.Fragments.ForgotLogin;
using MeltaVo.Droid.Source.Views;
using MeltaVo.Droid.Source.Views.Pincode;
using MeltaVo.Droid.Source.Views.Setup;
using MeltaVo.Droid.Source.Widgets;
using MeltaVo.Droid.Source.Utilities;

namespace MeltaVo.Droid.Source.Views.ForgotLogin
{
    [Activity(Label = "ForgotLogin", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class ForgotLoginWizardView : BaseView<ForgotLoginWizardViewModel>
    {
        /// <summary>
        /// Key under which OnSaveInstanceState stores the current page index, and under which
        /// OnCreate reads it back from RestoredData.
        /// </summary>
        private const string BundleKeyProgress = "forgotlogin-progress";

        ManagableViewPager mViewPager;
        List<MvxPagedFragmentInfo> mPagedFragmentsSpecifications;
        MvxConfigurableSetupFragmentWizardAdapter mPageAdapter;

        LinearLayout mBackButton;

        public ForgotLoginWizardView() : base(Resource.Layout.view_forgot_login_wizard) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            mBackButton = FindViewById<LinearLayout>(Resource.Id.forgot_login_back_button);
            mViewPager = FindViewById<ManagableViewPager>(Resource.Id.wizard_viewpager);

            mViewPager.SetBackgroundColor(ThemeUtilities.ObtainThemeColor(this, Resource.Attribute.material_white));
            // Swiping is disabled so the user cannot skip ahead; pages change only through
            // OnProceedCalled or a restored position.
            mViewPager.SwipeEnabled = false;
            // mPageAdapter is still null here if SetupAdapter has not run yet. SetupAdapter
            // assigns it to the pager itself once the pager exists, so the adapter gets attached
            // whichever of the two runs first.
            mViewPager.Adapter = mPageAdapter;
            mViewPager.PageSelected += OnPageSelected;

            ViewModel.OnWizardProceed += OnProceedCalled;

            // Only on recreation with restored data: the view model is resubscribed to step
            // messages, and the saved page is shown without animation.
            if (bundle != null && RestoredData != null)
            {
                if (ViewModel != null)
                {
                    ViewModel.EnsureSubribedToStepMessages();
                }

                int position = RestoredData.GetInt(BundleKeyProgress);
                mViewPager.SetCurrentItem(position, false);
            }
        }

        protected override void OnViewModelSet()
        {
            // If initialization has already finished, the pages can be built now; otherwise
            // building waits for the task's IsCompleted change.
            if (ViewModel.InitializeTask.IsCompleted)
            {
                SetupAdapter();
            }
            else
            {
                ViewModel.InitializeTask.PropertyChanged += ViewModelInitializeTaskPropertyChanged;
            }

            base.OnViewModelSet();
        }

        private void ViewModelInitializeTaskPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsCompleted")
            {
                // RunOnUiThread keeps the adapter and pager work on the UI thread, whatever thread
                // raises the change.
                RunOnUiThread(SetupAdapter);
            }
        }

        private void SetupAdapter()
        {
            // Rebuilds the page list from scratch, and each step's view model type picks the
            // fragment. Steps of any other type get no page.
            mPagedFragmentsSpecifications = new List<MvxPagedFragmentInfo>();

            for (int i = 0; i < ViewModel.StepCount; i++)
            {
                if (ViewModel.ViewModelAt(i).GetType() == typeof(ForgotLoginSubViewModel))
                {
                    mPagedFragmentsSpecifications.Add(new MvxPagedFragmentInfo(typeof(ForgotLoginFragment), ViewModel.ViewModelAt(i)));
                }
                else if (ViewModel.ViewModelAt(i).GetType() == typeof(ForgotLoginConfirmationSubViewModel))
                {
                    mPagedFragmentsSpecifications.Add(new MvxPagedFragmentInfo(typeof(ConfirmationFragment), ViewModel.ViewModelAt(i)));
                }
            }

            mPageAdapter = new MvxConfigurableSetupFragmentWizardAdapter(this, SupportFragmentManager, mPagedFragmentsSpecifications);

            if (mViewPager != null)
            {
                mViewPager.Adapter = mPageAdapter;
            }
        }

        protected override void OnDestroy()
        {
            if (ViewModel != null)
            {
                // Removing a handler that was never added has no effect, which covers the case
                // where initialization had already completed and no handler was attached.
                ViewModel.InitializeTask.PropertyChanged -= ViewModelInitializeTaskPropertyChanged;
                ViewModel.OnWizardProceed -= OnProceedCalled;
            }

            if (mViewPager != null)
            {
                mViewPager.PageSelected -= OnPageSelected;
            }

            base.OnDestroy();
        }

        void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs selectionArguments)
        {
            ViewModel.UpdatePosition(selectionArguments.Position);

            // The back button is shown only on the first page; for example, position 0 makes it
            // Visible and position 1 makes it Invisible.
            mBackButton.Visibility = selectionArguments.Position > 0 ? ViewStates.Invisible : ViewStates.Visible;
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            if (mViewPager != null)
            {
                outState.PutInt(BundleKeyProgress, mViewPager.CurrentItem);
            }
            
            base.OnSaveInstanceState(outState);
        }

        private void OnProceedCalled(object sender, WizardPositionChangedEventArgs args)
        {
            if (mPageAdapter != null)
            {
                // Unlocks the page after the one the wizard moved to and scrolls there with
                // animation. For ToPosition 0 the limit becomes 1 and page 1 is shown.
                mPageAdapter.MaxEnabledPosition = args.ToPosition + 1;
            }

            if (mViewPager != null)
            {
                mViewPager.SetCurrentItem(args.ToPosition + 1, true);
            }
        }

        public override bool HandleBackPress()
        {
            // Back is always consumed by returning true, even when there is no view model or
            // command; the view model's back command decides what going back means.
            ViewModel?.BackCommand?.Execute();
            return true;
        }

        public override AndroidX.Fragment.App.Fragment GetCurrentlyShownFragment()
        {
            // Null until both the pager and the adapter exist.
            return mViewPager != null ? mPageAdapter?.GetItem(mViewPager.CurrentItem) : null;
        }
    }
}
