using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Commands;
using MeltaVo.Core.Model;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Source.Layouts;
using Object = Java.Lang.Object;

namespace MeltaVo.Droid.Source.Fragments.Timesheet.Adapter
{
	public class TimesheetsAdapter : RecyclerView.Adapter
	{

		private const string LogTag = "TimesheetsAdapter";


		// The list of timesheets represented by this adapter
		private List<TimesheetSubmitWeek> sheets = new List<TimesheetSubmitWeek>();
		private bool _isRefreshingInline;

		private TimesheetStatusDrawableFactory statusIconFactory;

		private TimeSheetOverviewFragment _fragment;
		private ServiceStatus _lastServiceStatus;

		// Keep track of the timesheets that are expanded, to restore this state after configuration changes.
		private List<string> expandenSheetIdentifiers = new List<string>();
		private bool _hasExternalPayroll;
		private string _externalPayrollTitleText;
		private string _externalPayrollDescriptionText;
		private string _externalPayrollButtonText;

		// Indicates if a `LoadMore` link can be shown
		private bool loadMoreEnabled = false;
		private bool isLoadingMore = false;
		private string loadMoreButtonText = String.Empty;
		private string loadMoreStatusText = String.Empty;

		private string weekSelectionTitleText = String.Empty;
		private string weekSelectionSelectedWeekText = String.Empty;
		private string weekSelectionStartButtonText = String.Empty;
		private string weekSelectionQuestionText = String.Empty;
		private string weekSelectionAnswerText = String.Empty;

		private bool initiated = false;
		private string _feedBackText = string.Empty;

		public TimesheetsAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{ }

		public TimesheetsAdapter(TimeSheetOverviewFragment fragment)
		{
			statusIconFactory = new TimesheetStatusDrawableFactory();
			initiated = true;

			_fragment = fragment;
			// Without a view model the adapter starts with an empty list. ItemCount then shows the
			// empty-state card rather than failing.
			Timesheets = fragment.ViewModel?.TimeSheetWeeks ?? new List<TimesheetSubmitWeek>();

		}

		#region =========================================== Properties =============================================

		public string LoadMoreButtonText
		{
			get
			{
				return loadMoreButtonText;
			}
			set
			{

				// The load-more row is only redrawn when the text actually changes.
				bool shouldUpdate = (value != loadMoreButtonText);

				loadMoreButtonText = value;

				if (shouldUpdate)
				{
					NotifyLoadMoreViewChanged();
				}
			}
		}

		public string LoadMoreStatusText
		{
			get
			{
				return loadMoreStatusText;
			}
			set
			{
				bool shouldUpdate = (value != loadMoreStatusText);

				loadMoreStatusText = value;

				if (shouldUpdate)
				{
					NotifyLoadMoreViewChanged();
				}
			}
		}



		public List<TimesheetSubmitWeek> Timesheets
		{
			get
			{
				return sheets;
			}
			set
			{
				// Expanded keys belong to the previous list, so they are dropped whenever a new
				// list is assigned. A new list therefore shows every sheet collapsed.
				sheets = value;
				expandenSheetIdentifiers.Clear();
				NotifyDataSetChanged();
			}
		}

		public bool LoadMoreEnabled
		{
			get
			{
				return loadMoreEnabled;
			}
			set
			{
				loadMoreEnabled = value;
				NotifyDataSetChanged();
			}
		}

		public bool HasExternalPayroll
		{
			get => _hasExternalPayroll;
			set
			{
				_hasExternalPayroll = value;
				NotifyDataSetChanged();
			}
		}

		public bool ShowLoadingMore
		{
			get
			{
				return isLoadingMore;
			}
			set
			{
				isLoadingMore = value;
				NotifyLoadMoreViewChanged();
			}
		}

		/// <summary>
		/// Only the last row is refreshed, because that is where the load-more card sits. When load
		/// more is disabled there is no such row to update.
		/// </summary>
		private void NotifyLoadMoreViewChanged()
		{
			if (LoadMoreEnabled)
			{
				NotifyItemChanged(ItemCount - 1);
			}
		}

		public Action OnExternalPayrollButtonClicked { get; set; }

		public string ExternalPayrollTitleText
		{
			get => _externalPayrollTitleText;
			set
			{
				_externalPayrollTitleText = value;
				// `initiated` is true only after the managed constructor has run. Instances
				// created through the JNI constructor never notify from these setters.
				if (initiated) { NotifyDataSetChanged(); }
			}
		}

		public string ExternalPayrollDescriptionText
		{
			get => _externalPayrollDescriptionText;
			set
			{
				_externalPayrollDescriptionText = value;
				if (initiated) { NotifyDataSetChanged(); }
			}
		}

		public string ExternalPayrollButtonText
		{
			get => _externalPayrollButtonText;
			set
			{
				_externalPayrollButtonText = value;
				if (initiated) { NotifyDataSetChanged(); }
			}
		}

		public Action OnSelectedWeekClicked { get; set; }
		public Action OnStartWeekClicked { get; set; }

		public IMvxAsyncCommand<bool> ShowMoreInfoCommand { get; set; }

		public string WeekSelectionTitleText
		{
			get => weekSelectionTitleText;
			set
			{
				weekSelectionTitleText = value;
				if (initiated) { NotifyDataSetChanged(); }
			}
		}

		public string WeekSelectionSelectedWeekText
		{
			get => weekSelectionSelectedWeekText;
			set
			{
				weekSelectionSelectedWeekText = value;
				if (initiated) { NotifyDataSetChanged(); }
			}
		}

		public string WeekSelectionStartButtonText
		{
			get => weekSelectionStartButtonText;
			set
			{
				weekSelectionStartButtonText = value;
				if (initiated) { NotifyDataSetChanged(); }
			}
		}

		public string WeekSelectionQuestionText
		{
			get => weekSelectionQuestionText;
			set
			{
				weekSelectionQuestionText = value;
				if (initiated) { NotifyDataSetChanged(); }
			}
		}

		public string WeekSelectionAnswerText
		{
			get => weekSelectionAnswerText;
			set
			{
				weekSelectionAnswerText = value;
				if (initiated) { NotifyDataSetChanged(); }
			}
		}

		public string FeedBackText
		{
			get => _feedBackText; set
			{
				_feedBackText = value;
				NotifyDataSetChanged();
			}
		}

		public bool IsRefreshingInline
		{
			get
			{
				return _isRefreshingInline;
			}
			set
			{
				_isRefreshingInline = value;
				NotifyDataSetChanged();
			}
		}

		public ServiceStatus LastServiceStatus
		{
			get
			{
				return _lastServiceStatus;
			}
			set
			{
				_lastServiceStatus = value;
				NotifyDataSetChanged();
			}
		}


		public override int ItemCount
		{
			get
			{
				// Layout from top to bottom: the optional external-payroll card, the start-week
				// card, the sheets (or one empty-state card when there are none), and an optional
				// load-more card. For example, external payroll on, 3 sheets and load more on
				// gives 1 + 1 + 3 + 1 = 6 items.
				var baseCount = Timesheets?.Count ?? 0;
				// When there are no sheets in the list, add an extra item for the `No sheets available` content card
				if (baseCount == 0)
				{
					baseCount = 1;
				}

				// Add the `Start new week` card.
				baseCount++;

				if (LoadMoreEnabled)
				{
					baseCount++;
				}

				if (HasExternalPayroll)
				{
					baseCount++;
				}

				return baseCount;
			}
		}

		#endregion


		/// <summary>
		/// The checks run from the top of the list down. Payroll and start-week come first because
		/// their positions move with HasExternalPayroll. The empty-state slot becomes an
		/// empty-state card only when there are no sheets; otherwise that slot holds the first
		/// sheet.
		/// </summary>
		public override int GetItemViewType(int position)
		{
			if (IsExternalPayrollPosition(position))
			{
				return (int)TimesheetHolderType.ExternalPayroll;
			}

			if (IsStartSubmitPosition(position))
			{
				return (int)TimesheetHolderType.StartSubmit;
			}
			if (IsNoSheetsAvailablePosition(position) && NoSheetsAvailable())
			{
				return (int)TimesheetHolderType.EmptyState;
			}
			// With load more enabled and zero sheets, the last position never counts as load-more.
			// It falls through to NormalSheetItem and is bound as a hidden row.
			if (IsLoadMorePosition(position))
			{
				return (int)TimesheetHolderType.LoadMore;
			}

			return (int)TimesheetHolderType.NormalSheetItem;
		}

		private bool IsLoadMorePosition(int position)
		{
			// The load-more card is always the last item, so its position follows ItemCount.
			// ItemCount in turn depends on the sheet count, the payroll card and LoadMoreEnabled.
			return
				// When No LoadMore functionality is disabled, we never have a LoadMore position
				LoadMoreEnabled
				// We can only distinguish between NormalSheei and LoadMore if we have any NormalSheet items
				&& Timesheets?.Count > 0
				// When this is the last item in the adapter, this is the LoadMore position.
				&& position == (ItemCount - 1)
				;
		}

		private bool IsExternalPayrollPosition(int position)
		{
			return HasExternalPayroll && position == 0;
		}

		// The first item (when there are more than 0 sheets) indicates the `Start new week` view
		private bool IsStartSubmitPosition(int position)
		{

			return HasExternalPayroll
			? position == 1
			: position == 0;
		}


		// When there are 0 sheets available, we need to display a special content card
		private bool IsNoSheetsAvailablePosition(int position)
		{
			return HasExternalPayroll
				? (position == 2)
				: position == 1;
		}

		private bool NoSheetsAvailable()
		{
			return Timesheets == null || (Timesheets?.Count == 0);
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			switch (viewType)
			{
				case (int)TimesheetHolderType.ExternalPayroll:
					View externalPayrollView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_timesheet_external_payroll_card, parent, false);
					return new ExternalPayrollViewHolder(externalPayrollView, ExternalPayrollButtonClicked);
				case (int)TimesheetHolderType.StartSubmit:
					View weekDisplayView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_new_timesheet_card, parent, false);
					return new TimeSheetOverviewHeaderViewHolder(weekDisplayView, SelectedWeekOptionClicked, StartWeekOptionClicked, ShowMoreInfoCommand);
				case (int)TimesheetHolderType.EmptyState:
					View emptyStateView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_timesheet_empty_state, parent, false);
					return new TimesheetNoSheetAvailableViewHolder(emptyStateView, _fragment);
				case (int)TimesheetHolderType.LoadMore:
					View holderView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_timesheet_load_more_card, parent, false);

					// These texts only seed the new holder. DoBindLoadMoreView sets them again on
					// every bind, so later text changes still show.
					return new TimesheetLoadMoreViewHolder(holderView, LoadMoreButtonText, LoadMoreStatusText, OnLoadMoreButtonClick);
				default:
					View sheetView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_timesheet_card_item_active, parent, false);
					// The three callbacks carry the sheet key, so the adapter can resolve the week
					// and track its expanded state.
					return new TimesheetViewHolder(sheetView, OnTimesheetItemClicked, OnTimesheetMoreInfoExpanded, OnTimesheetMoreInfoCollapsed);
			}
		}



		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			if (holder is ExternalPayrollViewHolder externalPayrollHolder)
			{
				externalPayrollHolder.TitleTextView.Text = ExternalPayrollTitleText;
				externalPayrollHolder.DescriptionTextView.Text = ExternalPayrollDescriptionText;
				externalPayrollHolder.ExternalPayrollButton.Text = ExternalPayrollButtonText;
			}

			else if (holder is TimeSheetOverviewHeaderViewHolder weekDisplayHolder)
			{
				weekDisplayHolder.WeekSelectionTitleTextView.Text = WeekSelectionTitleText;
				weekDisplayHolder.WeekSelectionSelectedWeekTextView.Text = WeekSelectionSelectedWeekText;
				weekDisplayHolder.WeekSelectionStartButtonTextView.Text = WeekSelectionStartButtonText;
				weekDisplayHolder.WeekSelectionMoreInfoQuestionTextView.Text = WeekSelectionQuestionText;
				weekDisplayHolder.WeekSelectionMoreInfoAnswerTextView.Text = WeekSelectionAnswerText;
			}
			else if (holder is TimesheetNoSheetAvailableViewHolder noSheetViewHolder)
			{
				noSheetViewHolder.InlineStatusCardTextView.Text = FeedBackText;
				noSheetViewHolder.IsRefreshingInline = IsRefreshingInline;
				noSheetViewHolder.LastServiceStatus = LastServiceStatus;
			}
			else if (holder is TimesheetLoadMoreViewHolder loadMoreHolder)
			{
				DoBindLoadMoreView(loadMoreHolder, position);
			}
			else if (holder is TimesheetViewHolder sheetHolder)
			{
				// Sheet rows start after the start-week card, and after the external-payroll card
				// when it is shown. For example, with external payroll on, position 2 is
				// Timesheets[0]; with it off, position 1 is Timesheets[0].
				int dataIndex = HasExternalPayroll ? position - 2 : position - 1;
				// dataIndex can become -1 when there are 0 sheets and the `No sheets available` content card is indicated. In this case, use the first index to rebind the viewholder, 
				dataIndex = (dataIndex < 0) ? 0 : dataIndex;
				// An index past the end of the list, or a null list, gives no sheet. The row is
				// then hidden instead of being bound.
				var sheet = dataIndex < (Timesheets?.Count ?? 0) ? Timesheets[dataIndex] : null;

				if (sheet != null)
				{
					DoBindSheet(sheetHolder, sheet);
				}
				else
				{
					HandleUnbindableSheetView(sheetHolder, $"Could not bind TimesheetSubmitWeek in position {position}: no TimesheetSubmitWeek could be found in the list, on the given index.");
				}
				return;
			}
			else
			{
				LogTrace.TaggedTrace(LogTag, $"OnBindViewHolder: ViewHolder null or of unexpected type: {holder}");
				return;
			}

		}

		private void ExternalPayrollButtonClicked()
		{
			OnExternalPayrollButtonClicked?.Invoke();
		}

		private void SelectedWeekOptionClicked()
		{
			OnSelectedWeekClicked?.Invoke();
		}

		private void StartWeekOptionClicked()
		{
			OnStartWeekClicked?.Invoke();
		}

		private void DoBindLoadMoreView(TimesheetLoadMoreViewHolder viewHolder, int position)
		{
			if (viewHolder == null)
			{
				return;
			}

			viewHolder.SetButtonText(LoadMoreButtonText);

			viewHolder.SetLoadingStatusText(LoadMoreStatusText);

			viewHolder.SetLoadingStatus(ShowLoadingMore);
		}


		/// <summary>
		/// Binds the data of the given sheet to the views of the given holder.
		/// </summary>
		/// <param name="sheetHolder"></param>
		/// <param name="sheet"></param>
		private void DoBindSheet(TimesheetViewHolder sheetHolder, TimesheetSubmitWeek sheet)
		{
			// A recycled holder may have been hidden by HandleUnbindableSheetView, so it is made
			// visible again here.
			sheetHolder.ItemView.Visibility = ViewStates.Visible;

			//Initialize and populate each view with data
			sheetHolder.UniqueSheetId = sheet.Key;
			sheetHolder.ItemWrapper.Visibility = ViewStates.Visible;

			sheetHolder.StatusTextView.Text = sheet.StatusText;

			sheetHolder.InformationHeaderTextView.Text = sheet.MoreInfoText;
			sheetHolder.InformationContentTextView.Text = sheet.StatusDescriptionText;

			sheetHolder.WeekTextView.Text = sheet.ToString();
			sheetHolder.YearTextView.Text = sheet.StartDate.Year.ToString();

			sheetHolder.StatusImageView.SetImageDrawable(statusIconFactory.GetStatusDrawable(sheetHolder.ItemView.Context, sheet));

			// Final sheets hide the bottom section and the status group. The status factory also
			// gives them a transparent icon.
			sheetHolder.BottomSection.Visibility = sheet.IsFinal ? ViewStates.Gone : ViewStates.Visible;
			sheetHolder.StatusViewGroup.Visibility = sheet.IsFinal ? ViewStates.Gone : ViewStates.Visible;
			sheetHolder.InformationDropdown.Trigger = sheetHolder.InformationHeader;

			// The arrow points up (180 degrees) for expanded sheets and down (0) for collapsed
			// ones. This matches the dropdown state restored just below.
			sheetHolder.DropdownArrowImageView.Rotation = IsExpanded(sheet.Key) ? 180 : 0;

			EnsureDropdownState(sheet.Key, sheetHolder.InformationDropdown);
		}


		// Notifies log and operator about the fact this sheet cannot be correctly shown.
		private void HandleUnbindableSheetView(TimesheetViewHolder sheetHolder, string logMessage)
		{
			if (sheetHolder != null)
			{
				// Only the inner wrapper is hidden, so the holder keeps its place in the list.
				sheetHolder.ItemWrapper.Visibility = ViewStates.Gone;
			}
			LogTrace.TaggedTrace(LogTag, logMessage);
		}


		// Ensure the dropdown state, to support configuration changes without restoring state.
		private void EnsureDropdownState(string uniqueSheetKey, LinearDropdownLayout dropdown)
		{
			// Initialize if it was initialized.
			dropdown.ReInitializeIfNecessary();

			// If it's expanded, make it so
			if (IsExpanded(uniqueSheetKey))
			{
				dropdown.Expand(false);
			}
			else
			{
				// Otherwise make sure it's collapsed
				dropdown.Collapse(false);
			}
		}


		#region Load More


		private void OnLoadMoreButtonClick()
		{
			LoadMoreClicked?.Invoke(this, EventArgs.Empty);
		}

		#endregion


		#region Event listeners for user clicks

		// Forward the click (when successfully resolved) to the observers
		private void OnTimesheetItemClicked(string uniqueSheetKey)
		{
			// A click whose key no longer matches a sheet in the current list is dropped without
			// raising an event.
			TimesheetSubmitWeek clickedOnSheet = GetWeekByUniqueIdentifier(uniqueSheetKey);
			if (clickedOnSheet == null)
			{
				return;
			}

			Raise(ClickedForNavigation, new TimesheetWeekNavigationEventArgs(clickedOnSheet));
		}

		private void OnTimesheetMoreInfoExpanded(string uniqueSheetKey, TimesheetViewHolder viewHolder)
		{
			if (string.IsNullOrEmpty(uniqueSheetKey))
			{
				return;
			}
			// The sheet may no longer be in the list; in that case the event is raised with a null
			// Week.
			viewHolder.DropdownArrowImageView.Rotation = 180;
			StoreSheetDropdownState(uniqueSheetKey, true);
			var relevantSheet = GetWeekByUniqueIdentifier(uniqueSheetKey);
			Raise(ShowMoreInfo, new TimesheetWeekNavigationEventArgs(relevantSheet));
		}

		private void OnTimesheetMoreInfoCollapsed(string uniqueSheetKey, TimesheetViewHolder viewHolder)
		{
			if (string.IsNullOrEmpty(uniqueSheetKey))
			{
				return;
			}

			viewHolder.DropdownArrowImageView.Rotation = 0;
			StoreSheetDropdownState(uniqueSheetKey, false);
			var relevantSheet = GetWeekByUniqueIdentifier(uniqueSheetKey);
			Raise(HideMoreInfo, new TimesheetWeekNavigationEventArgs(relevantSheet));
		}

		// Add or remove the unique key from the app state-mimicking list, to track the sheet's expanded state 
		private void StoreSheetDropdownState(string uniqueSheetKey, bool isEpanded)
		{
			// A key is added only when it is not already present, so the list holds each expanded
			// sheet at most once.
			if (isEpanded && !expandenSheetIdentifiers.Contains(uniqueSheetKey))
			{
				expandenSheetIdentifiers.Add(uniqueSheetKey);
			}
			else if (!isEpanded && expandenSheetIdentifiers.Contains(uniqueSheetKey))
			{
				expandenSheetIdentifiers.Remove(uniqueSheetKey);
			}
		}

		// Query
		private bool IsExpanded(string uniqueSheetKey)
		{
			return !string.IsNullOrEmpty(uniqueSheetKey) && expandenSheetIdentifiers.Contains(uniqueSheetKey);
		}

		#endregion

		// Retrieve a TimesheetSubmitWeek based on its unique identifier string value.
		private TimesheetSubmitWeek GetWeekByUniqueIdentifier(string identifier)
		{
			// Keys are compared exactly, and the first match wins if the list holds duplicate
			// keys.
			return (Timesheets == null || string.IsNullOrEmpty(identifier))
				? null
				: Timesheets.FirstOrDefault(sheet => sheet.Key == identifier);
		}

		// Helper event raising method to prevent repetition
		private void Raise<T>(System.EventHandler<T> evt, T args) where T : EventArgs
		{
			// ReSharper disable once PossibleNullReferenceException
			if (evt == null) return;
			// Handlers run synchronously on the calling thread, which here is the UI thread
			// handling the click.
			evt(this, args);
		}


		#region Event definitions

		// These events will be raised when a timesheetitem is resolved
		public event EventHandler<TimesheetWeekNavigationEventArgs> ClickedForNavigation;
		public event EventHandler<TimesheetWeekNavigationEventArgs> ShowMoreInfo;
		public event EventHandler<TimesheetWeekNavigationEventArgs> HideMoreInfo;
		public event EventHandler LoadMoreClicked;

		#endregion


	}

	/// <summary>
	/// In Android, to display backgrounddrawables per user, the drawables must be defined as resource.
	/// Unfortunately this does not apply to the status icons of the overview, who require a combination of viewdata and timesheet data.
	/// This dynamic decission tree is therefore defined as a factory.
	/// </summary>
	public class TimesheetStatusDrawableFactory : Object
	{
		/// <summary>
		/// private readonly fields.
		/// </summary>
		private const string LogTag = "TimesheetStatusDrawableFactory";

		/// <summary>
		/// Required constructor for Android
		/// </summary>
		public TimesheetStatusDrawableFactory(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public TimesheetStatusDrawableFactory() { }

		/// <summary>
		/// Calculates the correct drawable for the given context and object.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="sheet"></param>
		/// <returns></returns>
		public Drawable GetStatusDrawable(Android.Content.Context context, TimesheetSubmitWeek sheet)
		{
			// When the Context is unavailable we cannot display a non-transparent
			// drawable, and must return a transparent one.
			if (context == null)
			{
				// A transparent drawable still gives the ImageView something to show, so no
				// earlier icon is left from a recycled row.
				return CreateTransparentDrawable();
			}
			if (sheet == null)
			{
				// A missing sheet gets the netto background rather than the transparent one.
				return ContextCompat.GetDrawable(context, Resource.Drawable.timesheet_bg_status_netto);
			}

			// Order matters: the final check wins over IsFout, so a final sheet never shows the
			// incorrect icon.
			return sheet.IsFinal ? CreateTransparentDrawable()
				// Non-final sheets in this state should be corrected by the user before sending
				: sheet.IsFout ? ContextCompat.GetDrawable(context, Resource.Drawable.timesheet_bg_status_incorrect)
				: ContextCompat.GetDrawable(context, Resource.Drawable.timesheet_bg_status_disabled);
		}


		/// <summary>
		/// Creates a fully transparent colordrawable (a square of transparancy) for usage when we can't show anything.
		/// </summary>
		/// <returns></returns>
		private Drawable CreateTransparentDrawable()
		{
			return new ColorDrawable(Android.Graphics.Color.Transparent);
		}
	}

	public class TimesheetViewHolder : RecyclerView.ViewHolder
	{
		private readonly Action<string> onMainSheetClick;
		private readonly Action<string, TimesheetViewHolder> onExtraInformationExpanded;
		private readonly Action<string, TimesheetViewHolder> onExtraInformationCollapsed;

		public TimesheetViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public TimesheetViewHolder(View view) : this(view, null) { }

		public TimesheetViewHolder(View view, Action<string> mainClick) : this(view, mainClick, null, null) { }

		public TimesheetViewHolder(View view, Action<string> mainClick,
			Action<string, TimesheetViewHolder> extraInformationExpanded,
			Action<string, TimesheetViewHolder> extraInformationCollapsed)
			: base(view)
		{
			// Set this constantly to prevent unintended behaviour.
			UniqueSheetId = string.Empty;
			onMainSheetClick = mainClick;
			onExtraInformationExpanded = extraInformationExpanded;
			onExtraInformationCollapsed = extraInformationCollapsed;

			// Views must be resolved before ConnectHandlers, which subscribes to TopSection and
			// InformationDropdown.
			ResolveViews(view);
			ConnectHandlers();
		}

		// Retrieve references to all the layout elements in the Viewholder, hopefully solving the bad performance the XML inflation causes.
		private void ResolveViews(View itemView)
		{
			ItemWrapper = itemView.FindViewById<ViewGroup>(Resource.Id.timesheetCardItemWrapper);
			TopSection = itemView.FindViewById<LinearLayout>(Resource.Id.timesheetCardTopSectionWrapper);
			WeekTextView = itemView.FindViewById<Source.Controls.TitleTextView>(Resource.Id.timesheetCardWeekString);
			StatusViewGroup = itemView.FindViewById<ViewGroup>(Resource.Id.timesheetCardStatusWrapper);
			StatusTextView = itemView.FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.timesheetCardStatusString);
			YearTextView = itemView.FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.timesheetCardYear);
			StatusImageView = itemView.FindViewById<ImageView>(Resource.Id.timesheetCardStatusImage);
			BottomSection = itemView.FindViewById<LinearLayout>(Resource.Id.timesheetCardBottomSectionWrapper);
			InformationHeader = itemView.FindViewById<LinearLayout>(Resource.Id.timesheetMoreInfoHeader);
			DropdownArrowImageView = itemView.FindViewById<ImageView>(Resource.Id.timesheetCardArrowImage);
			InformationDropdown = itemView.FindViewById<Layouts.LinearDropdownLayout>(Resource.Id.timesheetCardInformationDropdown);
			InformationHeaderTextView = itemView.FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.timesheetCardInformationHeader);
			InformationContentTextView = itemView.FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.timesheetCardInformationContent);
		}

		private void ConnectHandlers()
		{
			TopSection.Click += OnMainSectionClicked;
			InformationDropdown.Expanded += OnMoreInformationDropdownExpanded;
			InformationDropdown.Collapsed += OnMoreInformationDropdownCollapsed;
		}

		#region Event listeners

		// Forward this event to any interested parties, enhanced with the unique identifier of this view's timesheet.
		private void OnMainSectionClicked(object sender, EventArgs e)
		{
			// Both a callback and a bound key are required before the click is forwarded.
			if (onMainSheetClick != null && !string.IsNullOrEmpty(UniqueSheetId))
			{
				onMainSheetClick(UniqueSheetId);
			}
		}

		private void OnMoreInformationDropdownExpanded(object sender, EventArgs args)
		{
			if (onExtraInformationExpanded != null && !string.IsNullOrEmpty(UniqueSheetId))
			{
				onExtraInformationExpanded(UniqueSheetId, this);
			}
		}
		private void OnMoreInformationDropdownCollapsed(object sender, EventArgs args)
		{
			if (onExtraInformationCollapsed != null && !string.IsNullOrEmpty(UniqueSheetId))
			{
				onExtraInformationCollapsed(UniqueSheetId, this);
			}
		}

		private void DisconnectHandlers()
		{
			TopSection.Click -= OnMainSectionClicked;
			InformationDropdown.Expanded -= OnMoreInformationDropdownExpanded;
			InformationDropdown.Collapsed -= OnMoreInformationDropdownCollapsed;
		}

		#endregion


		#region Properties

		// The identifier of the sheet which this viewholder is recycled for.
		public string UniqueSheetId { get; set; }

		// All the items below contain properties to access their respective contents

		public ViewGroup ItemWrapper { get; set; }

		public LinearLayout TopSection { get; private set; }

		public Source.Controls.TitleTextView WeekTextView { get; private set; }

		public ViewGroup StatusViewGroup { get; private set; }

		public AndroidX.AppCompat.Widget.AppCompatTextView StatusTextView { get; private set; }

		public ImageView StatusImageView { get; set; }

		public LinearLayout BottomSection { get; private set; }

		public LinearLayout InformationHeader { get; private set; }

		public AndroidX.AppCompat.Widget.AppCompatTextView YearTextView { get; private set; }

		public ImageView DropdownArrowImageView { get; private set; }

		public AndroidX.AppCompat.Widget.AppCompatTextView InformationHeaderTextView { get; private set; }

		public LinearDropdownLayout InformationDropdown { get; private set; }

		public AndroidX.AppCompat.Widget.AppCompatTextView InformationContentTextView { get; private set; }

		#endregion

		protected override void Dispose(bool disposing)
		{
			//Cleanup resources
			if (disposing)
			{
				// Unsubscribing here undoes ConnectHandlers, so the views no longer call into a
				// disposed holder.
				DisconnectHandlers();
			}

			base.Dispose(disposing);
		}
	}

	public class TimesheetWeekNavigationEventArgs : EventArgs
	{
		public TimesheetWeekNavigationEventArgs(TimesheetSubmitWeek week)
		{
			// Week may be null when the key no longer resolves to a sheet.
			Week = week;
		}

		public TimesheetSubmitWeek Week { get; private set; }


	}
}
