/*
 * Hosts the expenses overview screen inside the main view model's content area. OnCreateView
 * inflates the layout, builds the empty view and adapter, and then binds view properties to the
 * view model. OnResume and OnPause attach and detach the event handlers as a matched pair, so
 * view-model and header events reach the fragment only while it is resumed. The header icon button
 * opens quick support through the view model. The view model's success event shows a dialog with
 * the returned buttons, and the dialog is closed through the view model or when support navigation
 * starts. While quick support is loading, a blocking loader is shown.
 */
using System;
using AndroidX.Core.Content;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.ViewModels.Main;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Layouts.Dialogs;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Widgets;
using MeltaVo.Core.Code.Expenses.ExpensesOverview;
using MeltaVo.Core.Code.Expenses.Common;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.OS;
using Android.Views;
using MvvmCross.Commands;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.EmptyViews;
using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace MeltaVo.Droid.Code.Expenses.ExpensesOverview
{
	/// <summary>
	/// The fragment is shown in the main content container and is marked not cacheable, so a new
	/// instance is created each time it is presented.
	/// </summary>
	[Register("meltavo.droid.code.expenses.ExpensesOverview")]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.main_content, true, IsCacheableFragment = false)]
	public class ExpensesOverviewFragment : BaseFragment<ExpensesOverviewViewModel>
    {
		private View _rootView;
		private EmptyView _emptyView;
		private ListView _listViewExpenses;
		private ListViewRefreshLayout _refreshLayout;
		private ExpensesDeclarationItemsAdapter _adapter;
		private ImageView _imageViewSubmitNewTravelExpenses;
		private BodyMTextField _textFieldSubmitNewTravelExpenses;
        private ActionInputFieldWithFeedback _inputFieldWeekSelection;
		private AutoSizingHeaderWidgetView _headerView;
		private QuickSupportDialog _quickSupportDialog;

		private IBlockingLoaderPresenter _blockingLoaderPresenter;
		/// <summary>
		/// The binding in SetDataBinding sets this property from the loading task's IsNotCompleted
		/// value.
		/// </summary>
		private bool _loadingQuickSupportNotCompleted;
		public bool LoadingQuickSupportNotCompleted
		{
			get { return _loadingQuickSupportNotCompleted; }
			set
			{
				_loadingQuickSupportNotCompleted = value;
				// Each change is forwarded to the loader presenter under one fixed key, so true
				// shows the blocking loader and false withdraws it for this request.
				_blockingLoaderPresenter?.Request(_loadingQuickSupportNotCompleted, "LoadingQuickSupport");
			}
		}

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The binding context must exist before BindingInflate, otherwise the layout bindings
            // have no source.
            this.EnsureBindingContextIsSet();

            _rootView = this.BindingInflate(Resource.Layout.expenses_overview_fragment, null);

            // The header is looked up on the hosting activity, not in this fragment's layout, so
            // it is shared with the activity and its icon is removed again in OnPause.
            _headerView = Activity.FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.header);
            _inputFieldWeekSelection = _rootView.FindViewById<ActionInputFieldWithFeedback>(Resource.Id.expenses_overview_fragment_week_selection);
            _imageViewSubmitNewTravelExpenses = _rootView.FindViewById<ImageView>(Resource.Id.expenses_overview_image_view_submit_new_travel_expenses);
            _textFieldSubmitNewTravelExpenses = _rootView.FindViewById<BodyMTextField>(Resource.Id.expenses_overview_fragment_body_m_text_field_submit_new_expenses);
            _listViewExpenses = _rootView.FindViewById<ListView>(Resource.Id.expenses_overview_fragment_list_view);
            _refreshLayout = _rootView.FindViewById<ListViewRefreshLayout>(Resource.Id.expenses_overview_fragment_list_view_refresh);

			if (_blockingLoaderPresenter == null)
			{
				// The presenter is created only once per fragment, and the factory delays building
				// the loader until the presenter calls it.
				_blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(this.Context));
			}

			// The empty view is built first because SetBehaviour attaches it to the list and
			// SetDataBinding binds its text.
			_emptyView = CreateEmptyView();
            _adapter = new ExpensesDeclarationItemsAdapter(BindingContext as IMvxAndroidBindingContext);
            // Both commands are assigned before the adapter is attached to the list, because rows
            // receive the commands only when they are created.
            _adapter.ItemClickCommand = ViewModel.ItemClickCommand;
            _adapter.ExpansionChangedCommand = ViewModel.ExpansionChangedForItemCommand;
            _listViewExpenses.Adapter = _adapter;

            // These steps use the views found above, so they must run after the lookups and after
            // the empty view and adapter exist.
            SetImages();
            SetBehaviour();
            SetDataBinding();
            SetStyling();
			SetupQuickSupportDialog();

			return _rootView;
        }

        public override void OnResume()
        {
			base.OnResume();

			if (_inputFieldWeekSelection != null)
			{
				// The field is made non-focusable in SetBehaviour, so a focus attempt raises this
				// event and opens the week selection page instead.
				_inputFieldWeekSelection.FocusRequestedWhileNotFocusable += OnInputFieldWeekSelectionFocusRequested;
			}

			SetRightHeaderIcon();
			ViewModel.OnOpenQuickSupportCommandSuccess += OnOpenQuickSupportCommandSuccess;
			ViewModel.WillNavigateToSupportView += OnWillSupportToSupportView;

			if (_headerView != null)
			{
				_headerView.OnSecondRightButtonClicked += OnSecondRightHeaderButtonClicked;
			}

			if (_quickSupportDialog != null)
			{
				_quickSupportDialog.CloseDialogRequested += OnCloseQuickSupportDialog;
			}
		}

        public override void OnPause()
        {
			if (_inputFieldWeekSelection != null)
			{
				// Focus is cleared before unsubscribing, so losing focus cannot trigger the
				// handler after the fragment pauses.
				_inputFieldWeekSelection.ClearFocus();
				_inputFieldWeekSelection.FocusRequestedWhileNotFocusable -= OnInputFieldWeekSelectionFocusRequested;
			}

			base.OnPause();

			ViewModel.OnOpenQuickSupportCommandSuccess -= OnOpenQuickSupportCommandSuccess;
			ViewModel.WillNavigateToSupportView -= OnWillSupportToSupportView;

			if (_headerView != null)
			{
				_headerView.OnSecondRightButtonClicked -= OnSecondRightHeaderButtonClicked;
				// The icon is cleared because the header belongs to the activity and would
				// otherwise stay visible on other screens.
				_headerView.IconSecondRight = null;
			}

			if (_quickSupportDialog != null)
			{
				_quickSupportDialog.CloseDialogRequested -= OnCloseQuickSupportDialog;
			}
		}

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            if(_listViewExpenses != null)
            {
                // The adapter is detached here and again in OnDestroy, so the list drops its
                // reference in whichever of the two runs.
                _listViewExpenses.Adapter = null;
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if(_listViewExpenses != null)
            {
                _listViewExpenses.Adapter = null;
            }
        }

		private void SetImages()
        {
            _inputFieldWeekSelection.ImageResource = ViewModel.ImageResourceChevronDown;
        }

		private void SetBehaviour()
		{
            _listViewExpenses.EmptyView = _emptyView;
            _listViewExpenses.ShowDivider = false;
            _listViewExpenses.EnablePullToRefresh = true;
			_listViewExpenses.SetRefreshLayout(_refreshLayout);

            // Turning off focus is what routes taps through FocusRequestedWhileNotFocusable and
            // ClickCommand rather than opening text input.
            _inputFieldWeekSelection.IsFocusable = false;
		}

		private void SetDataBinding()
		{
			var bindingSet = this.CreateBindingSet<ExpensesOverviewFragment, ExpensesOverviewViewModel>();

            bindingSet.Bind(_emptyView)
                .For(p => p.DescriptionText)
                .To(vm => vm.EmptyViewMessageText);

            bindingSet.Bind(_inputFieldWeekSelection)
                .For(v => v.ClickCommand)
                .To(vm => vm.OpenWeekSelectionPageCommand);

            bindingSet.Bind(_imageViewSubmitNewTravelExpenses)
                .For(v => v.ImageTintColor)
                .To(vm => vm.SubmitNewExpensesTextAndImageTintColor);

			bindingSet.Bind(_textFieldSubmitNewTravelExpenses)
				.For(v => v.TextTintColor)
				.To(vm => vm.SubmitNewExpensesTextAndImageTintColor);

			// Binding to the task's IsNotCompleted makes the blocking loader follow the
			// quick-support load, staying up while the task runs.
			bindingSet.Bind(this)
				.For(v => v.LoadingQuickSupportNotCompleted)
				.To(vm => vm.LoadingQuickSupportTask.IsNotCompleted);

			bindingSet.Apply();
        }

		private void SetStyling()
        {
            _inputFieldWeekSelection.ImageButton.ImageTintIdle = ViewModel.InputFieldWeekSelectionImageTintColor;
            _inputFieldWeekSelection.ImageButton.ImageTintPressed = ViewModel.InputFieldWeekSelectionImageTintColor;
            _inputFieldWeekSelection.ImageButton.ImageTintDisabled = ViewModel.InputFieldWeekSelectionImageTintColor;
		}

        private EmptyView CreateEmptyView()
        {
            var emptyView = new EmptyView(this.Context);
            emptyView.IsButtonHidden = true;
            emptyView.ImageResource = ViewModel.ImageResourceEmptyView;
            return emptyView;
        }

		private void OnInputFieldWeekSelectionFocusRequested(object sender, EventArgs e)
		{
			ViewModel?.OpenWeekSelectionPageCommand?.Execute();
		}

		private void SetRightHeaderIcon()
		{
			if (_headerView != null)
			{
				// 16 dip is converted to pixels for this screen's density, for example 32 pixels
				// at density 2.0, and the result is used as the header's maximum icon size.
				int rightIconHorizontalMargin = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 16, Resources.DisplayMetrics));
				Color rightIconColor = Activity.ObtainThemeColor(Resource.Attribute.icon_default_color);
				Drawable rightIconDrawable = ContextCompat.GetDrawable(Activity, Resource.Drawable.icon_feedback);

				_headerView.MaximumIconSize = rightIconHorizontalMargin;
				_headerView.IconTint = rightIconColor;
				_headerView.IconSecondRight = rightIconDrawable;
				// The wrapper is made visible explicitly, because setting the icon alone does not
				// show the right-hand button area.
				_headerView.RightIconButtonsWrapper.Visibility = ViewStates.Visible;
			}
		}

		private void SetupQuickSupportDialog()
		{
			_quickSupportDialog = new QuickSupportDialog(Activity);
			// A touch outside the dialog does not cancel it, so it closes only through its close
			// request or through support navigation.
			_quickSupportDialog.SetCanceledOnTouchOutside(false);
		}

		private void OnSecondRightHeaderButtonClicked(object sender, EventArgs e)
		{
			ViewModel?.OpenQuickSupportCommand?.Execute();
		}

		private void OnWillSupportToSupportView(object sender, EventArgs e)
		{
			_quickSupportDialog?.Dismiss();
		}

		private void OnOpenQuickSupportCommandSuccess(object sender, System.Collections.Generic.List<SupportUserReplyButton> buttons)
		{
			// The buttons come from the view model's success event and the title from the view
			// model, so the dialog is shown only after quick support has finished loading.
			_quickSupportDialog?.Show(ViewModel?.QuickSupportTitleText, buttons);
		}

		private void OnCloseQuickSupportDialog(object sender, EventArgs e)
		{
			// The dialog's close request is passed to the view model rather than dismissing the
			// dialog here.
			ViewModel?.CloseQuickSupportCommand?.Execute(null);
		}
	}
}
