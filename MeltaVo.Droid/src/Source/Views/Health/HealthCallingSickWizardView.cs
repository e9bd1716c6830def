/*
 * Runs the health sick-call wizard as a view pager with one page per supported wizard step, where
 * swiping is turned off and the view model moves between pages. The adapter is built once the view
 * model's InitializeTask has completed, either at once in OnViewModelSet or later from that task's
 * PropertyChanged event on the UI thread. Each step sub-view model is matched by its exact type to
 * a fragment type, and the custom adapter creates and caches one fragment per page and attaches
 * its view model. A flag kept in the saved state tells a recreated activity to subscribe the view
 * model to step messages again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using MvvmCross.Binding.Extensions;
using MeltaVo.Core.Base.MvxWizard;
using MeltaVo.Core.SubViewModels.Health.Wizard;
using MeltaVo.Core.ViewModels;
using MeltaVo.Core.ViewModels.Health;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Base.MvxFragments.Paged;
using MeltaVo.Droid.Source.Fragments.Health;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Widgets;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;

namespace MeltaVo.Droid.Source.Views.Health
{
    [Activity(Label = "Health calling in sick wizard",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class HealthCallingSickWizardView : BaseView<HealthCallingSickWizardViewModel>
    {
        /// <summary>
        /// Bundle key for the flag that OnSaveInstanceState writes and OnCreate reads back when the
        /// activity is recreated.
        /// </summary>
        private const string IsRestoring = "ShouldRestoreWizardUpdateSubscription";

        private ManagableViewPager mViewPager;
        /// <summary>
        /// One entry per page, in step order; it is filled by SetupAdapter.
        /// </summary>
        private List<MvxPagedFragmentInfo> mPagedFragmentsSpecifications;
        private MvxFragmentViewPagerAdapter mPageAdapter;
        AutoSizingHeaderWidgetView HeaderWidgetView;

        public HealthCallingSickWizardView()
            : base(Resource.Layout.HealthCallingSickWizardLayout)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            HeaderWidgetView = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.healthCallingSickWizardHeaderWidget);
            HeaderWidgetView.OnLeftButtonClicked += OnHeaderLeftButtonClicked;

            mViewPager = FindViewById<ManagableViewPager>(Resource.Id.healthCallingSickWizardViewpager);
            // With swiping off, the page changes only through OnProceedCalled.
            mViewPager.SwipeEnabled = false;
            // Attaches whatever adapter exists at this point. If SetupAdapter already ran while
            // the pager was still null, this line connects its adapter; if SetupAdapter runs
            // later, it attaches the adapter itself.
            mViewPager.Adapter = mPageAdapter;

            // The wizard moves forward through this event, which carries the page index to show
            // next.
            ViewModel.OnWizardProceed += OnProceedCalled;
            if (bundle != null && RestoredData != null && ViewModel != null)
            {
                // The flag is only present after OnSaveInstanceState has run, so a fresh launch
                // never takes this path.
                var shouldRestoreWizardUpdateSubscription = RestoredData.GetBoolean(IsRestoring);
                if (shouldRestoreWizardUpdateSubscription)
                {
                    // wizard subscribes to messages where this viewmodel is required as a target, at this point in time, the target is restored (any os param changed is retained on the vm), but after calling ensuresubscribed the specific wizard step has been reinstantiated, so in OnViewModelSet it may not yet be known
                    ViewModel.EnsureSubscribedToStepMessages();
                }
            }
        }

        protected override void OnViewModelSet()
        {
            // If initialization has already finished, the pages can be built now; if not, the
            // build waits for the task to report completion.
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
            // Other property changes are ignored; only the IsCompleted change starts the build.
            if (e.PropertyName == nameof(Task.IsCompleted))
            {
                // The build creates the adapter and changes the pager, so it is sent to the UI
                // thread in case the event fires on another thread.
                RunOnUiThread(SetupAdapter);
            }
        }

        private void SetupAdapter()
        {
            mPagedFragmentsSpecifications = new List<MvxPagedFragmentInfo>();
            // The match is on the exact runtime type, so a step of any other type, including a
            // subclass, gets no page. The page count can therefore be lower than StepCount.
            for (var stepIndex = 0; stepIndex < ViewModel.StepCount; stepIndex++)
            {
                if (ViewModel.ViewModelAt(stepIndex).GetType() == typeof(HealthInformationSubViewModel))
                {
                    mPagedFragmentsSpecifications.Add(
                        new MvxPagedFragmentInfo(typeof(HealthInformationFragment), ViewModel.ViewModelAt(stepIndex))
                    );
                }

                else if (ViewModel.ViewModelAt(stepIndex).GetType() == typeof(HealthExplanationSubViewModel))
                {
                    mPagedFragmentsSpecifications.Add(
                        new MvxPagedFragmentInfo(typeof(HealthExplanationFragment), ViewModel.ViewModelAt(stepIndex))
                    );
                }
            }

            // A new adapter is made on each call, and it is given the step view models so the
            // fragments can use them.
            mPageAdapter = new HealthFragmentViewPagerAdapter(this, SupportFragmentManager, mPagedFragmentsSpecifications);

            // The pager may not have been found yet; OnCreate attaches the adapter in that case.
            if (mViewPager != null)
            {
                mViewPager.Adapter = mPageAdapter;
            }
        }

        protected override void OnDestroy()
        {
            if (ViewModel != null)
            {
                // Removing the handler is safe even when it was never added, because
                // initialization may already have finished before OnViewModelSet ran.
                ViewModel.InitializeTask.PropertyChanged -= ViewModelInitializeTaskPropertyChanged;
                ViewModel.OnWizardProceed -= OnProceedCalled;
            }

            if (HeaderWidgetView != null)
            {
                HeaderWidgetView.OnLeftButtonClicked -= OnHeaderLeftButtonClicked;
            }

            base.OnDestroy();
        }

        private async void OnHeaderLeftButtonClicked(object sender, EventArgs e)
        {
            await ViewModel?.BackCommand?.ExecuteAsync();
        }

        private void OnProceedCalled(object sender, WizardPositionChangedEventArgs e)
        {
            // Jumps to the target page with a smooth scroll; ToPosition is used directly as the
            // page index.
            mViewPager.SetCurrentItem(e.ToPosition, true);
        }

        private void OnLeftButtonClicked(object sender, WizardPositionChangedEventArgs e)
        {
            mViewPager.SetCurrentItem(e.ToPosition, true);
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            // Written on every save, so any recreation from saved state runs the re-subscribe step
            // in OnCreate.
            outState.PutBoolean(IsRestoring, true);
            base.OnSaveInstanceState(outState);
        }

        public override Fragment GetCurrentlyShownFragment()
        {
            // Returns null when the pager or adapter is missing. Because this adapter's GetItem
            // caches, the fragment returned is the one already made for that page.
            return mViewPager != null ? mPageAdapter?.GetItem(mViewPager.CurrentItem) : null;
        }
    }

    /// <summary>
    /// Pager adapter that creates each page's fragment on first request, gives it a view model, and
    /// keeps it in that page's info for later requests.
    /// </summary>
    public class HealthFragmentViewPagerAdapter : MvxFragmentViewPagerAdapter
    {
        private readonly Context context;
        private FragmentManager mFragmentManager;

        /// <summary>
        /// Constructor used by the Xamarin runtime when it wraps an existing Java object. It leaves
        /// both fields unset.
        /// </summary>
        public HealthFragmentViewPagerAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
           : base(javaReference, transfer)
        {
        }

        public HealthFragmentViewPagerAdapter(Context context, FragmentManager fragmentManager, IEnumerable<MvxPagedFragmentInfo> fragments)
            : base(context, fragmentManager, fragments)
        {
            this.context = context;
            mFragmentManager = fragmentManager;
        }

        public override AndroidX.Fragment.App.Fragment GetItem(int position)
        {
            var fragmentInfo = (MvxPagedFragmentInfo)PagedFragments.ElementAt(position);

            // The cached fragment means a page's fragment is created only once, so later calls for
            // the same position return the same instance.
            if (fragmentInfo.CachedFragment == null)
            {
                // Creates the fragment by its Java class name, so the fragment type must be
                // registered with a name the utility can find.
                var javaName = MvxFragmentUtilities.JavaNameForFragmentType(fragmentInfo.FragmentType);
                fragmentInfo.CachedFragment = (MvvmCross.Platforms.Android.Views.Fragments.MvxFragment)AndroidX.Fragment.App.Fragment.Instantiate(context, javaName);

                // A page given no view model gets a fresh one, loaded by type through the
                // MvvmCross loader with no saved state.
                if (fragmentInfo.ViewModel == null)
                {
                    var request = new MvvmCross.ViewModels.MvxViewModelRequest(fragmentInfo.ViewModelType);

                    var vmLoader = DependencyUtils.Resolve<MvvmCross.ViewModels.IMvxViewModelLoader>();

                    fragmentInfo.CachedFragment.ViewModel = vmLoader.LoadViewModel(request, null);
                }
                else
                {
                    fragmentInfo.CachedFragment.ViewModel = fragmentInfo.ViewModel;
                }

                // Listeners are told only about newly created fragments, not about cached ones.
                OnFragmentInstantiated?.Invoke(fragmentInfo.CachedFragment);
            }

            return fragmentInfo.CachedFragment;
        }
    }
}
