/*
 * Activity that hosts the Go registration wizard as a non-swipeable view pager, turning each step
 * sub view model into its fragment page. The page adapter is built only after the view model's
 * InitializeTask completes, so construction can run either directly in OnViewModelSet or later on
 * the UI thread. Paging is driven by the view model's OnWizardProceed and OnWizardPrevious events,
 * and the header title follows the current step. The current page index and the form data,
 * serialized as JSON, are kept across state saves. Sub view model updates that arrive before a
 * view model exists are buffered and replayed in OnViewModelSet.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using AndroidX.ViewPager.Widget;
using MeltaVo.Core.Base.MvxWizard;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.ViewModels.Go;
using MeltaVo.Core.ViewModels;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Source.Base.MvxFragments.Paged;
using MeltaVo.Droid.Source.Fragments.Go.Wizard;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Views.Setup;
using MeltaVo.Droid.Source.Widgets;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.ViewModels.Go.Wizard;
using MeltaVo.Core.SubViewModels.GoJob.Wizard;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Model.GoRegistration;

namespace MeltaVo.Droid.Source.Views.Go
{
    /// <summary>
    /// A wizard view for the go wizard, in charge of pasing the wizard viewmodel to the correct fragments and viewModels.
    /// </summary>
    [Android.App.Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
    public class GoWizardView : BaseView<GoWizardViewModel>
    {
        private IBlockingLoader _blockingLoader;
        private AutoSizingHeaderWidgetView _header;
        /// <summary>
        /// Swiping is turned off in OnCreate, so pages change only through the wizard events or a
        /// restored index.
        /// </summary>
        private ManagableViewPager _viewPager;
        private MvxConfigurableSetupFragmentWizardAdapter _pageAdapter;
        /// <summary>
        /// One entry per step whose sub view model type is recognised, in step order; rebuilt each
        /// time SetupAdapter runs.
        /// </summary>
        private List<MvxPagedFragmentInfo> _pagedFragmentsSpecifications;

        // Saving keys
        private const string _keyGoFormData = "GoFormData";
        private const string _keyViewPagerIndex = "ViewPagerIndex";
        /// <summary>
        /// Last known pager position, set by page selection and state restore and saved in
        /// OnSaveInstanceState; SetupAdapter reads it to jump back to a restored page.
        /// </summary>
        private int _viewPagerIndex = 0;

        /// <summary>
        /// Holds at most one sub view model per concrete type while ViewModel is null; emptied
        /// after being replayed in OnViewModelSet.
        /// </summary>
        private readonly List<IMvxWizardSubViewModel> updatedSubViewModels = new List<IMvxWizardSubViewModel>();

        /// <summary>
        /// Constructor
        /// </summary>
        public GoWizardView() : base(Resource.Layout.ScreenGoWizardView)
        {
        }

        /// <summary>
        /// OnCreate
        /// </summary>
        /// <param name="bundle"></param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            _blockingLoader = new BlockingLoader(this);

            _header = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.headerWidget);
            _header.Title = ViewModel.GetScreenNameForIndex(0);
            _header.OnSecondRightButtonClicked += OnHeaderSecondRightButtonClicked;

            _viewPager = FindViewById<ManagableViewPager>(Resource.Id.viewPager);
            _viewPager.SwipeEnabled = false;
            // If SetupAdapter already ran before the pager was found, this assigns the adapter it
            // built; otherwise the value is null and SetupAdapter assigns the adapter itself
            // later.
            _viewPager.Adapter = _pageAdapter;
            _viewPager.PageSelected += OnSetupPageSelected;

            ViewModel.OnWizardProceed += OnProceedCalled;
            ViewModel.OnWizardPrevious += OnPreviousCalled;

            // Load restored data
            if (bundle != null && RestoredData != null)
            {
                GoFormData goFormData = null;
                var goFormDataSerialized = RestoredData.GetString(_keyGoFormData);
                // A missing or empty string means nothing was saved, so the wizard starts at its
                // first page.
                if (!string.IsNullOrEmpty(goFormDataSerialized))
                {
                    goFormData = DependencyUtils.Resolve<IMvxJsonConverter>()
                        .DeserializeObject<GoFormData>(goFormDataSerialized);
                }

                // The page index is restored only together with the form data; OnSaveInstanceState
                // writes both keys or neither.
                if (goFormData != null)
                {
                   
                    ViewModel.GoFormData = goFormData;
                    
                    _viewPagerIndex = RestoredData.GetInt(_keyViewPagerIndex);
                    // If the adapter is not built yet, SetupAdapter repeats this navigation once
                    // it exists, because _viewPagerIndex is above zero.
                    NavigateToNextPage(_viewPagerIndex);
                }
            }

            // Runs after _blockingLoader is created so the binding has a target.
            SetDataBinding();
        }

        /// <summary>
        /// OnViewModelSet
        /// </summary>
        protected override void OnViewModelSet()
        {
            // The adapter needs the sub view models that initialisation creates, so it is built
            // now or once IsCompleted changes.
            if(ViewModel.InitializeTask.IsCompleted)
            {
                SetupAdapter();
            }
            else
            {
                ViewModel.InitializeTask.PropertyChanged += ViewModelInitializeTaskPropertyChanged;
            }

            base.OnViewModelSet();

            if (ViewModel != null)
            {
                // Replays updates reported through SubViewModelChanged while no view model was
                // available, in the order they were first added.
                foreach (var model in updatedSubViewModels)
                {
                    ViewModel.UpdateSubViewModel(model);
                }
                updatedSubViewModels.Clear();
            }
        }

        private void ViewModelInitializeTaskPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property changes are ignored; the adapter is built on the UI thread because
            // the notification may come from another thread.
            if (e.PropertyName == nameof(ViewModel.InitializeTask.IsCompleted))
            {
                RunOnUiThread(() =>
                {
                    SetupAdapter();
                });
            }
        }

        private void SetupAdapter()
        {
            _pagedFragmentsSpecifications = new List<MvxPagedFragmentInfo>();
            for (int i = 0; i < ViewModel.StepCount; i++)
            {
                // Matching uses the exact runtime type, so a subclass of a step sub view model
                // gets no page. A step of any other type is skipped, leaving fewer pages than
                // StepCount; for example, if one of five steps has an unlisted type, the adapter
                // gets four pages.
                if (ViewModel.ViewModelAt(i).GetType() == typeof(GoWizardStepOneSubViewModel))
                {
                    _pagedFragmentsSpecifications.Add(new MvxPagedFragmentInfo(typeof(GoWizardStepOneFragment), ViewModel.ViewModelAt(i)));
                }
                else if (ViewModel.ViewModelAt(i).GetType() == typeof(GoWizardStepTwoSubViewModel))
                {
                    _pagedFragmentsSpecifications.Add(new MvxPagedFragmentInfo(typeof(GoWizardStepTwoFragment), ViewModel.ViewModelAt(i)));
                }
                else if (ViewModel.ViewModelAt(i).GetType() == typeof(GoWizardStepThreeSubViewModel))
                {
                    _pagedFragmentsSpecifications.Add(new MvxPagedFragmentInfo(typeof(GoWizardStepThreeFragment), ViewModel.ViewModelAt(i)));
                }
                else if (ViewModel.ViewModelAt(i).GetType() == typeof(GoWizardStepFourSubViewModel))
                {
                    _pagedFragmentsSpecifications.Add(new MvxPagedFragmentInfo(typeof(GoWizardStepFourFragment), ViewModel.ViewModelAt(i)));
                }
                else if (ViewModel.ViewModelAt(i).GetType() == typeof(GoWizardStepFiveSubViewModel))
                {
                    _pagedFragmentsSpecifications.Add(new MvxPagedFragmentInfo(typeof(GoWizardStepFiveFragment), ViewModel.ViewModelAt(i)));
                }
                else if (ViewModel.ViewModelAt(i).GetType() == typeof(GoWizardStepTwoPostalCodeSubViewModel))
                {
                    _pagedFragmentsSpecifications.Add(new MvxPagedFragmentInfo(typeof(GoWizardStepTwoPostalCodeFragment), ViewModel.ViewModelAt(i)));
                }
            }
            
            // Each fragment is paired with the very sub view model instance taken from the wizard
            // view model.
            _pageAdapter = new MvxConfigurableSetupFragmentWizardAdapter(this, SupportFragmentManager, _pagedFragmentsSpecifications);

            if ( _viewPager != null)
            {
                _viewPager.Adapter = _pageAdapter;
                // Index 0 is already the pager's default position, so only a restored later page
                // needs the jump.
                if (_viewPagerIndex > 0)
                {
                    NavigateToNextPage(_viewPagerIndex);
                }
            }
        }

        /// <summary>
        /// OnDestroy
        /// </summary>
        protected override void OnDestroy()
        {
            if (ViewModel != null)
            {
                // Unsubscribing is harmless when the handler was never attached, which is the case
                // when InitializeTask had already completed.
                ViewModel.InitializeTask.PropertyChanged -= ViewModelInitializeTaskPropertyChanged;
                ViewModel.OnWizardProceed -= OnProceedCalled;
                ViewModel.OnWizardPrevious -= OnPreviousCalled;
            }

            if (_viewPager != null)
            {
                _viewPager.PageSelected -= OnSetupPageSelected;
            }

            if (_header != null)
            {
                _header.OnLeftButtonClicked -= OnHeaderSecondRightButtonClicked;
            }

            base.OnDestroy();
        }

        /// <summary>
        /// SubViewModelChanged
        /// </summary>
        /// <param name="newSubViewModel"></param>
        public void SubViewModelChanged(IMvxWizardSubViewModel newSubViewModel)
        {
            // A null update is dropped, both when forwarding and when buffering.
            if (newSubViewModel == null)
            {
                return;
            }

            if (ViewModel != null)
            {
                ViewModel.UpdateSubViewModel(newSubViewModel);

            }
            else
            {
                var add = true;
                for (int i = 0; i < this.updatedSubViewModels.Count; i++)
                {
                    // An update for a type already buffered replaces the older one. For example,
                    // two step-one updates before the view model is set leave only the second.
                    if (this.updatedSubViewModels[i].GetType() == newSubViewModel.GetType())
                    {
                        this.updatedSubViewModels[i] = newSubViewModel;
                        add = false;
                        break;
                    }
                }

                if (add)
                {
                    this.updatedSubViewModels.Add(newSubViewModel);
                }
            }
        }

        /// <summary>
        /// On save instance state
        /// </summary>
        /// <param name="outState"></param>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            var goFormDataJson =
                DependencyUtils.Resolve<IMvxJsonConverter>()
                    ?.SerializeObject(ViewModel.GoFormData);

            if (goFormDataJson != null)
            {
                outState.PutString(_keyGoFormData, goFormDataJson);
                outState.PutInt(_keyViewPagerIndex, _viewPagerIndex);
            }

            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// Handle the back press action
        /// </summary>
        /// <returns></returns>
        public override bool HandleBackPress()
        {
            // Back is always consumed, even with no view model, so it never falls through to the
            // default handling.
            if (ViewModel == null)
            {
                return true;
            }
            else
            {
                // Beyond the first page, back asks the view model to step back; on the first page
                // it closes the wizard.
                if (_viewPager.CurrentItem > 0)
                {
                    ViewModel.Previous();
                }
                else
                {
                    ViewModel.Close();
                }

                return true;
            }
        }

        #region Event Handling

        void OnHeaderSecondRightButtonClicked(object sender, System.EventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            // The header button closes the whole wizard from any page, not just the current step.
            ViewModel.Close();
        }

        private void OnSetupPageSelected(object sender, ViewPager.PageSelectedEventArgs selectionArguments)
        {
            // Keeps the saved index and the view model's position in step with the page actually
            // shown.
            _viewPagerIndex = selectionArguments.Position;
            ViewModel?.UpdatePosition(_viewPagerIndex);
        }

        #endregion

        #region Wizard controls

        private void OnProceedCalled(object sender, WizardPositionChangedEventArgs args)
        {

            NavigateToNextPage(args.ToPosition);
        }

        private void OnPreviousCalled(object sender, WizardPositionChangedEventArgs args)
        {
            NavigateToPreviousPage(args.ToPosition);
        }

        private void NavigateToNextPage(int index)
        {
            if (_pageAdapter != null)
            {
                // Enables pages up to one past the target. For example, moving to index 2 sets
                // MaxEnabledPosition to 3.
                _pageAdapter.MaxEnabledPosition = index + 1;
            }
            _viewPager.SetCurrentItem(index, true);

            _header.Title = ViewModel.GetScreenNameForIndex(index);
        }

        /// <summary>
        /// MaxEnabledPosition is left unchanged here, so moving back does not lower the limit set
        /// by earlier forward moves.
        /// </summary>
        private void NavigateToPreviousPage(int index)
        {
            _viewPager.SetCurrentItem(index, true);

            _header.Title = ViewModel.GetScreenNameForIndex(index);
        }
        #endregion

        /// <summary>
        /// Sets the data bindings
        /// </summary>
        private void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<GoWizardView, GoWizardViewModel>();
            bindingSet.Bind(_blockingLoader).For(p => p.Active).To(vm => vm.IsLoaderVisible);
            bindingSet.Apply();
        }
    }
}
