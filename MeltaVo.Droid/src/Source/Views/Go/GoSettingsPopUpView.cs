/*
 * Hosts a full-screen transparent wizard popup whose pages are fragments built from the sub view
 * models of GoSettingsPopupViewModel. Once the view model's InitializeTask has completed,
 * SetupAdapter maps each step to a descriptive or single-selection fragment and attaches the
 * resulting adapter to the non-swipeable pager. Page changes flow both ways: the pager's
 * PageSelected updates the view model position, and the view model's OnWizardProceed moves the
 * pager while raising the highest enabled page. The current index is saved with the instance state
 * and reapplied on recreation.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Android.App;
using Android.OS;
using AndroidX.ViewPager.Widget;
using Android.Views;
using MvvmCross.ViewModels;
using MeltaVo.Core.Base.MvxWizard;
using MeltaVo.Core.ViewModels.Go;
using MeltaVo.Core.ViewModels.Go.ActivateDeactivate;
using MeltaVo.Droid.Source.Base.MvxFragments.Paged;
using MeltaVo.Droid.Source.Fragments.Go;
using MeltaVo.Droid.Source.Views.Setup;
using MeltaVo.Droid.Source.Widgets;

namespace MeltaVo.Droid.Source.Views.Go
{
    [Activity(
        Label = "GoSettingsPopUpView",
        WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden,
        Theme = "@style/Theme.Transparent"
    )]
    public class GoSettingsPopUpView : BaseView<GoSettingsPopupViewModel>
    {
        /// <summary>
        /// Bundle key for the pager index, written in OnSaveInstanceState and read back in
        /// OnCreate.
        /// </summary>
        private const string _keyViewPagerIndex = "ViewPagerIndex";

        private ManagableViewPager _viewPager;
        private MvxConfigurableSetupFragmentWizardAdapter _pageAdapter;
        private List<MvxPagedFragmentInfo> _pagedFragmentsSpecifications;
        /// <summary>
        /// Updated only from PageSelected. It is the value persisted across recreation.
        /// </summary>
        private int _viewPagerIndex;

        public GoSettingsPopUpView() : base(Resource.Layout.view_go_settings_popup)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            _viewPager = FindViewById<ManagableViewPager>(Resource.Id.view_go_settings_popup_viewpager);
            // With swiping off, pages change only through the view model's proceed events or a
            // restored index.
            _viewPager.SwipeEnabled = false;
            // _pageAdapter is still null here if initialization has not finished. SetupAdapter
            // assigns it to the pager later.
            _viewPager.Adapter = _pageAdapter;
            _viewPager.PageSelected += OnSetupPageSelected;

            ViewModel.OnWizardProceed += OnProceedCalled;

            // Restoring jumps to the saved page and also tells the view model, so both sides agree
            // on the position after recreation.
            if (bundle != null && RestoredData != null)
            {
                int restoredIndex = RestoredData.GetInt(_keyViewPagerIndex);
                NavigateToNextPage(restoredIndex);
                ViewModel.UpdatePosition(restoredIndex);
            }
        }

        protected override void OnViewModelSet()
        {
            // If the initialization task is still running, adapter setup is deferred to its
            // IsCompleted change notification.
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

        private void ViewModelInitializeTaskPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsCompleted")
            {
                // SetupAdapter creates the adapter and touches the pager, so it is posted to the
                // UI thread.
                RunOnUiThread(SetupAdapter);
            }
        }

        private void SetupAdapter()
        {
            _pagedFragmentsSpecifications = new List<MvxPagedFragmentInfo>();
            for (int index = 0; index < ViewModel.StepCount; index++)
            {
                // Steps whose view model is neither of the two checked types get no page. The page
                // count can then be smaller than StepCount, and page indexes stop matching step
                // indexes.
                if (ViewModel.ViewModelAt(index).GetType() == typeof(GoSettingsPopupDescriptiveSubViewModel))
                {
                    _pagedFragmentsSpecifications.Add(new MvxPagedFragmentInfo(typeof(GoSettingsPopupDescriptiveFragment), (IMvxViewModel)ViewModel.ViewModelAt(index)));
                }
                if (ViewModel.ViewModelAt(index).GetType() == typeof(GoSettingsPopupSingleSelectionSubViewModel))
                {
                    _pagedFragmentsSpecifications.Add(new MvxPagedFragmentInfo(typeof(GoSettingsPopupSingleSelectionFragment), (IMvxViewModel)ViewModel.ViewModelAt(index)));
                }
            }

            _pageAdapter = new MvxConfigurableSetupFragmentWizardAdapter(this, SupportFragmentManager, _pagedFragmentsSpecifications)
            {
                CacheFragments = false
            };

            // The pager is null if this runs before OnCreate has found it. In that case OnCreate
            // assigns the adapter itself.
            if (_viewPager != null)
            {
                _viewPager.Adapter = _pageAdapter;
            }
        }

        protected override void OnDestroy()
        {
            if (ViewModel != null)
            {
                ViewModel.InitializeTask.PropertyChanged -= ViewModelInitializeTaskPropertyChanged;
                ViewModel.OnWizardProceed -= OnProceedCalled;
            }
            if (_viewPager != null)
            {
                _viewPager.PageSelected -= OnSetupPageSelected;
            }
            base.OnDestroy();
        }

        private void OnSetupPageSelected(object sender, ViewPager.PageSelectedEventArgs selectionArguments)
        {
            // The stored index is what OnSaveInstanceState persists.
            _viewPagerIndex = selectionArguments.Position;
            ViewModel.UpdatePosition(_viewPagerIndex);
        }

        private void OnProceedCalled(object sender, WizardPositionChangedEventArgs args)
        {
            NavigateToNextPage(args.ToPosition);
        }

        private void NavigateToNextPage(int index)
        {
            if (_pageAdapter != null)
            {
                // MaxEnabledPosition is set one past the target, e.g. 3 when moving to page 2. A
                // null adapter or pager silently skips its step.
                _pageAdapter.MaxEnabledPosition = index + 1;
            }
            if (_viewPager != null)
            {
                _viewPager.SetCurrentItem(index, true);
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            // The index is written before the base call, so it lands in the same bundle.
            outState.PutInt(_keyViewPagerIndex, _viewPagerIndex);
            base.OnSaveInstanceState(outState);
        }
    }
}
