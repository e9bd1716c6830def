/*
 * Drives the Android screen for refining a vacancy search. OnCreate inflates the layout, looks up
 * the views and builds the expansion panel that holds the second discipline list. It then gives
 * each facet list its adapter, binds view properties and commands to the view model through an
 * MvvmCross binding set, and finally applies the keyboard and focus behaviour. Two activity
 * properties are bound to view-model task flags, and each one forwards its value to a blocking
 * loader presenter under its own key. Event handlers are attached in OnResume and detached in
 * OnPause, so they only fire while the activity is in the foreground.
 */
using Android.App;
using Android.OS;
using AndroidX.Core.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Plugin.Visibility;
using MileFen.Core.Common.Models;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.BottomSheets;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ExpansionPanels;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.Sliders.SliderDouble;
using MileFen.Droid.Source.Molecules.Sliders.SliderSingle;
using MeltaVo.Core.Code.Vacancies.VacanciesRefinedSearch;
using MeltaVo.Droid.Source.Utilities;
using System;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesRefinedSearch
{
    /// <summary>
    /// Portrait only; AdjustPan makes the soft keyboard pan the window rather than resize it.
    /// </summary>
    [Activity(Label = "Vacancies refined search", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = Android.Views.SoftInput.AdjustPan)]
    public class VacanciesRefinedSearchActivity : Code.Common.BaseActivity<VacanciesRefinedSearchViewModel>
    {
        #region Fields
        private Header _topHeader;

        private Container _resetFilterContainer;

        private NestedScrollView _scrollView;
        private Container _contentWrapper;

        /// <summary>
        /// Receives the same horizontal divider padding as the expansion panel in OnCreate, so the
        /// two dividers line up.
        /// </summary>
        private Container _dividerContainer;

        // Section: SearchFunction
        private InputField _searchFunctionInputfield;

        // Section: Location
        private ActionInputFieldWithFeedback _searchLocationControlWithFeedbackText;

        // Section: RangeSlider
        private SliderSingle _rangeSlider;

        // Section: HoursSlider
        private SliderDouble _hoursSlider;

        // Section: DisciplineList
        private ListView _listViewJobDisciplinesPartOne;
        /// <summary>
        /// Unlike the other lists, this one is not in the layout: OnCreate builds it in code and
        /// places it inside the expansion panel's content container.
        /// </summary>
        private ListView _listViewJobDisciplinesPartTwo;

        // Section: EducationList
        private ListView _listViewEducation;

        // Section: EmploymentTypeList
        private ListView _listViewEmploymentType;

        // Section: BottomSheet
        private SingleTextButtonBottomSheet _bottomSheet;
        #endregion

        /// <summary>
        /// Hosts the second discipline list; its visibility, titles and expanded state come from
        /// bindings.
        /// </summary>
        private ExpansionPanel _expansionPanel;

        /// <summary>
        /// Created in OnCreate; the setters below use ?. so an assignment made before then only
        /// stores the flag.
        /// </summary>
        private IBlockingLoaderPresenter _blockingLoaderPresenter;

        private bool _getSearchFacetsNotCompleted;
        /// <summary>
        /// Bound to InitializeTask.IsNotCompleted; every assignment, including false, is passed to
        /// the presenter under the "GetSearchFacets" key.
        /// </summary>
        public bool GetSearchFacetsNotCompleted
        {
            get
            {
                return _getSearchFacetsNotCompleted;
            }
            set
            {
                _getSearchFacetsNotCompleted = value;
                _blockingLoaderPresenter?.Request(_getSearchFacetsNotCompleted, "GetSearchFacets");
            }
        }

        private bool _openResultPageNotCompleted;
        /// <summary>
        /// Bound to OpenResultPageNotifyTask.IsNotCompleted and forwarded under its own key
        /// "OpenResultPage", separate from the facet-loading flag.
        /// </summary>
        public bool OpenResultPageNotCompleted
        {
            get
            {
                return _openResultPageNotCompleted;
            }
            set
            {
                _openResultPageNotCompleted = value;
                _blockingLoaderPresenter?.Request(_openResultPageNotCompleted, "OpenResultPage");
            }
        }

        /// <summary>
        /// Order matters: the views must exist before the adapters are set, the adapters before the
        /// bindings, and the bindings and ViewModel before SetBehaviour reads the location image
        /// resource.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Must run before any FindViewById call, because those lookups search this layout.
            SetContentView(Resource.Layout.VacanciesRefinedSearchPage);

            _topHeader = FindViewById<Header>(Resource.Id.topHeader);

            _scrollView = FindViewById<NestedScrollView>(Resource.Id.scrollView);
            _contentWrapper = FindViewById<Container>(Resource.Id.contentWrapper);

            _resetFilterContainer = FindViewById<Container>(Resource.Id.resetFilterContainer);

            // Section: SearchFunction
            _searchFunctionInputfield = FindViewById<InputField>(Resource.Id.searchFunctionInputfield);

            // Section: Location
            _searchLocationControlWithFeedbackText = FindViewById<ActionInputFieldWithFeedback>(Resource.Id.searchLocationControlWithFeedbackText);

            // Section: RangeSlider
            _rangeSlider = FindViewById<SliderSingle>(Resource.Id.rangeSlider);

            // Section: HoursSlider
            _hoursSlider = FindViewById<SliderDouble>(Resource.Id.hoursSlider);

            _dividerContainer = FindViewById<Container>(Resource.Id.dividerContainer);

            // Fills its parent in both directions so the list takes the whole content area of the
            // expansion panel.
            _listViewJobDisciplinesPartTwo = new ListView(BaseContext, null) { LayoutParameters = new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.MatchParent) };
            // A transparent container with zero padding and spacing, so the expansion panel adds
            // no extra frame around the list.
            var container = new Container(BaseContext) { Padding = 0, Spacing = 0 };
            container.AddView(_listViewJobDisciplinesPartTwo);
            container.SetBackgroundColor(Android.Graphics.Color.Transparent);

            _expansionPanel = FindViewById<ExpansionPanel>(Resource.Id.expansionPanel);
            _expansionPanel.BackgroundColor = System.Drawing.Color.Transparent;
            _expansionPanel.IsInvertedExpansionPanel = true;
            // The container is assigned first; the four padding assignments below then act on this
            // container and zero the panel's inner padding.
            _expansionPanel.ContentContainer = container;
            _expansionPanel.ContentContainer.PaddingTop = 0;
            _expansionPanel.ContentContainer.PaddingBottom = 0;
            _expansionPanel.ContentContainer.PaddingLeft = 0;
            _expansionPanel.ContentContainer.PaddingRight = 0;

            _listViewJobDisciplinesPartOne = FindViewById<ListView>(Resource.Id.listViewJobDisciplinesPartOne);
            // Nested scrolling is turned off on all four facet lists because they sit inside the
            // NestedScrollView.
            _listViewJobDisciplinesPartOne.NestedScrollingEnabled = false;
            _listViewJobDisciplinesPartTwo.NestedScrollingEnabled = false;

            // One dimension instance is shared by the panel's divider and the divider container,
            // so both get identical left and right padding.
            var dividerPadding = new OpcoOverrideDimension(20d, 0d, 20d);
            _expansionPanel.DividerPaddingLeft = _expansionPanel.DividerPaddingRight = dividerPadding;
            _dividerContainer.PaddingLeft = _dividerContainer.PaddingRight = dividerPadding;

            _listViewEducation = FindViewById<ListView>(Resource.Id.listViewEducation);
            _listViewEducation.NestedScrollingEnabled = false;

            _listViewEmploymentType = FindViewById<ListView>(Resource.Id.listViewEmploymentType);
            _listViewEmploymentType.NestedScrollingEnabled = false;

            // Section: BottomSheet
            _bottomSheet = FindViewById<SingleTextButtonBottomSheet>(Resource.Id.vacanciesRefinedSearchBottomSheet);

            // Passes a factory that builds a BlockingLoader bound to this activity, rather than a
            // ready-made loader.
            _blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(this));

            // Runs before SetDataBinding, so every facet list already has its adapter when the
            // Items binding on the second discipline list is applied.
            SetFacetLists();

            SetDataBinding();
            SetBehaviour();
        }

        /// <summary>
        /// Each subscription here has a matching unsubscription in OnPause; any handler added here
        /// needs both.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            // Setup EventListener: SearchFunction
            _contentWrapper.Click += OnContentWrapperClicked;

            _searchFunctionInputfield.FocusChanged += OnFunctionInputFieldFocusChanged;

            // Setup EventListener: Location
            _searchLocationControlWithFeedbackText.FocusRequestedWhileNotFocusable += OnLocationInputFieldFocusRequested;

            // Setup EventListener: HoursSlider
            _hoursSlider.InputFieldMinValue.KeyboardReturnButtonClicked += OnHoursSliderMaxInputfieldKeyboardReturnButtonClicked;
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Teardown EventListener: SearchFunction
            _contentWrapper.Click -= OnContentWrapperClicked;

            _searchFunctionInputfield.FocusChanged -= OnFunctionInputFieldFocusChanged;

            // Teardown EventListener: Location
            _searchLocationControlWithFeedbackText.FocusRequestedWhileNotFocusable -= OnLocationInputFieldFocusRequested;

            // Teardown EventListener: HoursSlider
            _hoursSlider.InputFieldMinValue.KeyboardReturnButtonClicked -= OnHoursSliderMaxInputfieldKeyboardReturnButtonClicked;
        }

        private void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<VacanciesRefinedSearchActivity, VacanciesRefinedSearchViewModel>();

            // These two bindings target the activity itself, so task progress in the view model
            // reaches the property setters above.
            bindingSet.Bind(this).For(p => p.GetSearchFacetsNotCompleted).To(vm => vm.InitializeTask.IsNotCompleted);
            bindingSet.Bind(this).For(p => p.OpenResultPageNotCompleted).To(vm => vm.OpenResultPageNotifyTask.IsNotCompleted);

            bindingSet.Bind(_topHeader.NavigationBar.LeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
            bindingSet.Bind(_topHeader).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);

            // Section: Location
            bindingSet.Bind(_searchLocationControlWithFeedbackText).For(v => v.HintText).To(vm => vm.LocationHintText);
            // Text, content state and error text together drive the location field's validation
            // display.
            bindingSet.Bind(_searchLocationControlWithFeedbackText).For(v => v.Text).To(vm => vm.LocationUserInput);
            bindingSet.Bind(_searchLocationControlWithFeedbackText).For(v => v.ContentState).To(vm => vm.ContentStateInputFieldLocation);
            bindingSet.Bind(_searchLocationControlWithFeedbackText.FeedbackTextField).For(v => v.TextError).To(vm => vm.InvalidLocationText);
            bindingSet.Bind(_searchLocationControlWithFeedbackText.ImageButton).For(v => v.ClickCommand).To(vm => vm.UseCurrentLocationCommand);

            // Section: RangeSlider
            bindingSet.Bind(_rangeSlider.TextFieldMinValue).For(v => v.Text).To(vm => vm.DistanceMinimumHintText);
            bindingSet.Bind(_rangeSlider.TextFieldMaxValue).For(v => v.Text).To(vm => vm.DistanceMaximumHintText);

            bindingSet.Bind(_rangeSlider).For(v => v.MinimumValue).To(vm => vm.DistanceMinimumValue);
            bindingSet.Bind(_rangeSlider).For(v => v.MaximumValue).To(vm => vm.DistanceMaximumValue);
            // The slider's single thumb value maps to the maximum distance the user picked; the
            // range limits come from the two bindings above.
            bindingSet.Bind(_rangeSlider).For(v => v.CurrentValue).To(vm => vm.DistanceMaxUserInput);
            bindingSet.Bind(_rangeSlider).For(v => v.IsDisabled).To(vm => vm.IsDistanceSliderDisabled);
            bindingSet.Bind(_rangeSlider).For(v => v.IsDragging).To(vm => vm.IsDraggingDistanceSlider);

            // Section: HoursSlider
            bindingSet.Bind(_hoursSlider.TextFieldMinValue).For(v => v.Text).To(vm => vm.HoursPerWeekMinimumHintText);
            bindingSet.Bind(_hoursSlider.TextFieldMaxValue).For(v => v.Text).To(vm => vm.HoursPerWeekMaximumHintText);

            // The two thumbs of the hours slider map to the user's minimum and maximum hours per
            // week; the overall range is bound separately.
            bindingSet.Bind(_hoursSlider).For(v => v.CurrentMinValue).To(vm => vm.HoursPerWeekMinUserInput);
            bindingSet.Bind(_hoursSlider).For(v => v.CurrentMaxValue).To(vm => vm.HoursPerWeekMaxUserInput);
            bindingSet.Bind(_hoursSlider).For(v => v.MinimumValue).To(vm => vm.HoursPerWeekMinimumValue);
            bindingSet.Bind(_hoursSlider).For(v => v.MaximumValue).To(vm => vm.HoursPerWeekMaximumValue);
            bindingSet.Bind(_hoursSlider).For(v => v.IsDragging).To(vm => vm.IsDraggingHoursPerWeekSlider);

            // Section: BottomSheet
            bindingSet.Bind(_bottomSheet.FirstTextButton).For(v => v.Text).To(vm => vm.SearchButtonText);
            bindingSet.Bind(_bottomSheet.FirstTextButton).For(v => v.IsDisabled).To(vm => vm.IsSearchButtonDisabled);
            bindingSet.Bind(_bottomSheet.FirstTextButton).For(v => v.ClickCommand).To(vm => vm.OpenVacanciesResultPageCommand);

            // Section: Facet: JobDiscipline
            bindingSet.Bind(_expansionPanel).For(v => v.ExpandedTitleText).To(vm => vm.JobDisciplineExpandedText);
            bindingSet.Bind(_expansionPanel).For(v => v.CollapsedTitleText).To(vm => vm.JobDisciplineCollapsedText);
            bindingSet.Bind(_expansionPanel).For(v => v.IsExpanded).To(vm => vm.ListViewDisciplinesIsExpanded);
            bindingSet.Bind(_expansionPanel).For(v => v.LeftImageResource).To(vm => vm.ShowMoreImageResource);
            // MvxVisibilityValueConverter turns the bool into view visibility, so the panel is
            // shown only while the disciplines are expandable.
            bindingSet.Bind(_expansionPanel).For(v => v.Visibility).To(vm => vm.ListViewDisciplinesIsExpandable).WithConversion<MvxVisibilityValueConverter>();
            // Only the second discipline list gets its Items and ItemClick through this binding
            // set.
            bindingSet.Bind(_listViewJobDisciplinesPartTwo).For(v => v.Items).To(vm => vm.JobDisciplinesPartTwo);
            bindingSet.Bind(_listViewJobDisciplinesPartTwo).For(v => v.ItemClick).To(vm => vm.SearchFacetValueSelectionChangedCommand);

            // None of the bindings above are active until Apply is called.
            bindingSet.Apply();
        }

        /// <summary>
        /// Return keys read "Next" on the minimum hours field and "Search" on the other inputs.
        /// </summary>
        private void SetBehaviour()
        {
            _resetFilterContainer.SetGravity(Android.Views.GravityFlags.Right);

            // Section: SearchFunction
            _searchFunctionInputfield.KeyboardReturnButtonType = KeyboardReturnButtonType.Search;

            // Section: RangeSlider
            _rangeSlider.InputField.KeyboardReturnButtonType = KeyboardReturnButtonType.Search;

            // Section: HoursSlider
            _hoursSlider.InputFieldMinValue.KeyboardReturnButtonType = KeyboardReturnButtonType.Next;
            _hoursSlider.InputFieldMaxValue.KeyboardReturnButtonType = KeyboardReturnButtonType.Search;

            // Section: Location
            _searchLocationControlWithFeedbackText.ImageResource = ViewModel.ImageResourceLocation;
            // A non-focusable location field cannot be typed into; a tap raises
            // FocusRequestedWhileNotFocusable, which opens the location search page.
            _searchLocationControlWithFeedbackText.IsFocusable = false;
        }

        /// <summary>
        /// Disables pull-to-refresh, dividers and load-more, then gives each list its own adapter
        /// instance. Every adapter shares the view model's facet selection command.
        /// </summary>
        private void SetupFacetList(ListView lv)
        {
            lv.EnablePullToRefresh = false;
            lv.ShowDivider = false;
            lv.EnableLoadMore = false;

            // The activity's binding context is cast to the Android binding context the adapter
            // constructor takes.
            lv.Adapter = new VacanciesRefinedSearchAdapter(BindingContext as MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext, ViewModel.SearchFacetValueSelectionChangedCommand);
        }

        /// <summary>
        /// Covers all four facet lists: both discipline parts, education and employment type.
        /// </summary>
        private void SetFacetLists()
        {
            SetupFacetList(_listViewJobDisciplinesPartOne);
            SetupFacetList(_listViewJobDisciplinesPartTwo);
            SetupFacetList(_listViewEducation);
            SetupFacetList(_listViewEmploymentType);
        }

        #region Eventlisteners
        /// <summary>
        /// Tapping the empty content area hides the keyboard, using the tapped view as sender, and
        /// then clears focus from every input field.
        /// </summary>
        private void OnContentWrapperClicked(object sender, EventArgs e)
        {
            KeyboardUtilities.HideKeyboard((Android.Views.View)sender, BaseContext);
            ClearFocus();
        }

        /// <summary>
        /// Moves focus on to the maximum field and sets the minimum field back to its neutral,
        /// unfocused look.
        /// </summary>
        private void OnHoursSliderMaxInputfieldKeyboardReturnButtonClicked(object sender, EventArgs e)
        {
            _hoursSlider.InputFieldMaxValue.RequestFocus();
            _hoursSlider.InputFieldMinValue.InteractionState = InputFieldInteractionState.NeutralNotFocused;
        }

        /// <summary>
        /// Scrolls to the top only on gaining focus; losing focus does nothing.
        /// </summary>
        private void OnFunctionInputFieldFocusChanged(object sender, bool focused)
        {
            if (focused)
            {
                _scrollView.SmoothScrollTo(0, 0);
            }
        }

        /// <summary>
        /// Both ?. operators skip the call when the view model or command is null; ExecuteAsync is
        /// not awaited here.
        /// </summary>
        private void OnLocationInputFieldFocusRequested(object sender, EventArgs e)
        {
            ViewModel?.OpenLocationSearchPageCommand?.ExecuteAsync();
        }
        #endregion

        /// <summary>
        /// Covers five inputs: function, location, the range slider's field and both hours fields.
        /// </summary>
        private void ClearFocus()
        {
            _searchFunctionInputfield.ClearFocus();

            _searchLocationControlWithFeedbackText.ClearFocus();

            _rangeSlider.InputField.ClearFocus();

            _hoursSlider.InputFieldMinValue.ClearFocus();
            _hoursSlider.InputFieldMaxValue.ClearFocus();
        }
    }
}
