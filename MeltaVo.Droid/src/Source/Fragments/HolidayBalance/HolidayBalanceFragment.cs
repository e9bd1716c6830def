/*
 * Shows holiday balances as cards in a swipe-to-refresh list and remembers whether each card's
 * extra-information dropdown is open. The fragment sets the refresher colors and binds the
 * adapter's items and the refresher's state to the view model. It runs the view model's reload
 * command on the first start and again on each swipe. The adapter keeps one dropdown state per
 * item key and resets them all to collapsed whenever a new list is assigned. View holders report
 * settled expand and collapse states back to the adapter through callbacks, and the adapter
 * reapplies the stored state on each bind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MeltaVo.Core.Model;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels.HolidayBalanceViewModel;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Main;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Layouts;
using MeltaVo.Droid.Source.Layouts.LinearDropdown;
using MeltaVo.Droid.Source.Utilities;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using ContextThemeWrapper = Android.Views.ContextThemeWrapper;
using ContextCompat = AndroidX.Core.Content.ContextCompat;
using Math = System.Math;
using Object = Java.Lang.Object;

namespace MeltaVo.Droid.Source.Fragments.HolidayBalance
{
	/// <summary>
	/// Fragment shown inside the main view model's screen under the holiday-balance menu id; the
	/// Register name is the Java-side class name Android uses to create it.
	/// </summary>
	[Register("meltavo.droid.source.fragments.holidaybalance.HolidayBalanceFragment")]
	[MvxFragmentPresentation(
		typeof(MainViewModel),
		Resource.Id.menu_item_from_root_to_holiday_balance,
		true
	)]
	public class HolidayBalanceFragment : MvxBaseFragment<HolidayBalanceSubViewModel>
	{
		public override int LayoutResource => Resource.Layout.fragment_holiday_balance;

		private DynamicRecyclerView mHolidayBalanceRecyclerView;
		private HolidayBalanceAdapter mHolidayBalanceAdapter;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			// RootView is only usable after the base call has inflated LayoutResource, so every
			// view lookup must come after it.
			mHolidayBalanceRecyclerView = RootView.FindViewById<DynamicRecyclerView>(Resource.Id.fragment_holiday_balance_recyclerview);

			mHolidayBalanceRecyclerView.SetLayoutManager(new AndroidX.RecyclerView.Widget.LinearLayoutManager(Context));
			// With this set to false, data changes do not stop the spinner; only the IsRefreshing
			// binding set up below turns it off.
			mHolidayBalanceRecyclerView.ShouldStopRefreshingOnDataChanges = false;

			// The adapter is created before the bindings because the binding set targets this
			// field directly.
			mHolidayBalanceAdapter = new HolidayBalanceAdapter(Context);
			mHolidayBalanceRecyclerView.SetAdapter(mHolidayBalanceAdapter);
			// The command is copied into each view holder when it binds, so it must be set here
			// before the first bind.
			mHolidayBalanceAdapter.ExecuteCollapsibleCommand = ViewModel.CollapsibleCommand;

			SetupThemedRefresher();
			// Both setup calls depend on the recycler and adapter fields assigned above.
			SetupBindingsToViewModel();

			mHolidayBalanceRecyclerView.OnSwipeRefresh += OnSwipeRefresh;

			return RootView;
		}

		public override void OnStart()
		{
			base.OnStart();

			// Data loads automatically only until the view model reports a first load; later
			// starts keep the existing list and leave refreshing to the swipe gesture.
			if (!ViewModel.HasLoadedOnce)
			{
				ViewModel.ReloadCommand.Execute();
			}
		}

		public override void OnResume()
		{
			base.OnResume();
		}

		private void SetupBindingsToViewModel()
		{
			var set = this.CreateBindingSet<HolidayBalanceFragment, HolidayBalanceSubViewModel>();
			// Each new list pushed through this binding reaches the adapter's setter, which
			// collapses every card again.
			set.Bind(mHolidayBalanceAdapter).For(ad => ad.HolidayBalanceItems).To(vm => vm.HolidayBalances);
			set.Bind(mHolidayBalanceRecyclerView).For(rf => rf.IsRefreshing).To(vm => vm.IsRefreshing);
			// Swipe-to-refresh stays disabled until HasLoadedOnce becomes true, so the first load
			// can only come from OnStart.
			set.Bind(mHolidayBalanceRecyclerView).For(rv => rv.SwipeRefreshEnabled).To(vm => vm.HasLoadedOnce);
			set.Apply();
		}

		private void SetupThemedRefresher()
		{
			// Both colors come from theme attributes, so the refresher follows the active theme;
			// they are passed on as ARGB integers.
			var primaryColor = ThemeUtilities.ObtainThemeColor(Context, Resource.Attribute.GreenPrimaryDark);
			var accentColor = ThemeUtilities.ObtainThemeColor(Context, Resource.Attribute.GreenAccent);
			mHolidayBalanceRecyclerView.SetRefresherColorSchemeColors(primaryColor.ToArgb(), accentColor.ToArgb());
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();
		}

		private void OnSwipeRefresh(object sender, EventArgs e)
		{
			// A swipe is ignored when the reload command reports it cannot run, so the view model
			// decides whether a reload may start.
			if (ViewModel is HolidayBalanceSubViewModel vm && vm.ReloadCommand.CanExecute())
			{
				vm.ReloadCommand.Execute();
			}
		}
	}

	/// <summary>
	/// Adapter that binds holiday balance items to cards and keeps the expanded or collapsed state
	/// of each card's dropdown across recycling.
	/// </summary>
	public class HolidayBalanceAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
	{
		List<MeltaVo.Core.Model.HolidayBalance> mHolidayBalanceItems;
		readonly LayoutInflater mLayoutInflater;
		/// <summary>
		/// Maps each item Key to its dropdown state; keys must be unique within a list, because
		/// Dictionary.Add throws on a duplicate key.
		/// </summary>
		readonly Dictionary<string, LinearDropdownState> mStatesDictionary;
		Context mContext;

		public HolidayBalanceAdapter(Context context)
		{
			mLayoutInflater = LayoutInflater.From(context);
			mStatesDictionary = new Dictionary<string, LinearDropdownState>();
			mContext = context;
		}

		public List<MeltaVo.Core.Model.HolidayBalance> HolidayBalanceItems
		{
			get => mHolidayBalanceItems;
			set
			{
				// Assigning any list, even the same instance, rebuilds all states as collapsed and
				// redraws every row.
				mHolidayBalanceItems = value;
				ResetStatesDictionary();
				NotifyDataSetChanged();
			}
		}

		/// <summary>
		/// A null list is shown as an empty list rather than failing.
		/// </summary>
		public override int ItemCount => mHolidayBalanceItems == null ? 0 : mHolidayBalanceItems.Count;

		public IMvxCommand ExecuteCollapsibleCommand { get; set; }

		private void ResetStatesDictionary()
		{
			mStatesDictionary.Clear();

			if (HolidayBalanceItems == null)
			{
				return;
			}

			for (int i = 0; i < HolidayBalanceItems.Count; i++)
			{
				mStatesDictionary.Add(HolidayBalanceItems[i].Key, LinearDropdownState.Collapsed);
			}
		}

		public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var view = mLayoutInflater.Inflate(Resource.Layout.holiday_balance_card, parent, false);
			// Each holder gets callbacks into this adapter, so its dropdown events update the
			// shared state dictionary.
			return new HolidayBalanceCardViewHolder(
				view,
				OnExtraInformationExpanded,
				OnExtraInformationCollapsed
			);
		}

		public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
		{
			var item = mHolidayBalanceItems[position];
			var viewHolder = holder as HolidayBalanceCardViewHolder;

			// Key is set first so that dropdown events raised while or after binding report the
			// item now shown, not the one the recycled holder showed before.
			viewHolder.Key = item.Key;
			viewHolder.TitleText.Text = item.NamePaymentAdministration;
			viewHolder.DateText.Text = item.ReferenceDateText;
			viewHolder.HourText.Text = item.HolidayHoursText;
			viewHolder.MoneyText.Text = item.HolidayAmountText;

			viewHolder.MoreInformationTitleText.Text = item.MoreInformationText;
			viewHolder.MoreInformationText.Text = item.MoreInformationExplanationText;

			// The command is copied on every bind, so holders pick up the adapter's current
			// command even if it changes after they were created.
			viewHolder.ExecuteCollapsibleCommand = ExecuteCollapsibleCommand;

			// Only the appended asterisk is styled: with the label "Hours", the text "Hours*" has
			// length 6 and each span covers [5, 6). ExclusiveExclusive keeps the spans from
			// growing when text is inserted at either edge.
			var moneyLabel = new SpannableString(item.HolidayAmountLabelText + "*");

			// The length is at least 1 because of the appended "*". With an empty label only the
			// asterisk would remain, so the label is cleared instead.
			if (moneyLabel.Length() > 1)
			{
				moneyLabel.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(mContext, Resource.Color.colorTextPrimaries))), moneyLabel.Length() - 1, moneyLabel.Length(), SpanTypes.ExclusiveExclusive);
				moneyLabel.SetSpan(new AbsoluteSizeSpan(mContext.Resources.GetDimensionPixelSize(Resource.Dimension.style_text_abs_size_small)), moneyLabel.Length() - 1, moneyLabel.Length(), SpanTypes.ExclusiveExclusive);
				moneyLabel.SetSpan(new SuperscriptSpan(), moneyLabel.Length() - 1, moneyLabel.Length(), SpanTypes.ExclusiveExclusive);

				viewHolder.MoneyExplanationText.TextFormatted = moneyLabel;
			}
			else
			{
				viewHolder.MoneyExplanationText.Text = string.Empty;
			}

			// Hours label gets the same color, size and superscript treatment as the money label.
			var hoursLabel = new SpannableString(item.HolidayHoursLabelText + "*");

			if (hoursLabel.Length() > 1)
			{
				hoursLabel.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(mContext, Resource.Color.colorTextPrimaries))), hoursLabel.Length() - 1, hoursLabel.Length(), SpanTypes.ExclusiveExclusive);
				hoursLabel.SetSpan(new AbsoluteSizeSpan(mContext.Resources.GetDimensionPixelSize(Resource.Dimension.style_text_abs_size_small)), hoursLabel.Length() - 1, hoursLabel.Length(), SpanTypes.ExclusiveExclusive);
				hoursLabel.SetSpan(new SuperscriptSpan(), hoursLabel.Length() - 1, hoursLabel.Length(), SpanTypes.ExclusiveExclusive);

				viewHolder.HourExplanationText.TextFormatted = hoursLabel;
			}
			else
			{
				viewHolder.HourExplanationText.Text = string.Empty;
			}

			// Both calls run on every bind because a recycled holder may still carry dropdown
			// state and wiring from its previous item.
			viewHolder.InformationDropdown.ReInitializeIfNecessary();
			viewHolder.EnsureTrigger();

			// The name says what is hidden: Hours hides the hours block and shows money, Amount
			// hides money and shows hours. HoursAndAmount, and any unknown value, shows both together
			// with the filler.
			switch (item.HolidayBalanceType)
			{
				case HolidayBalanceType.Hours:
					viewHolder.HideHours();
					break;
				case HolidayBalanceType.Amount:
					viewHolder.HideAmount();
					break;
				case HolidayBalanceType.HoursAndAmount:
					viewHolder.HideNothing();
					break;
				default:
					viewHolder.HideNothing();
					break;
			}

			// The lookup cannot miss for items in the current list, since the setter added every
			// key. Only Collapsed and Expanded are ever stored here, so one of the two branches
			// always runs.
			var state = mStatesDictionary[item.Key];
			if (state.Equals(LinearDropdownState.Collapsed))
			{
				viewHolder.InformationDropdown.Collapse(false);
			}
			else if (state.Equals(LinearDropdownState.Expanded))
			{
				viewHolder.InformationDropdown.Expand(false);
			}

			// Asks for a new layout pass after the visibility and dropdown changes above so the
			// card's height is measured again.
			viewHolder.InformationDropdown.RequestLayout();
		}

		/// <summary>
		/// Records a collapse only for keys in the current list, so events from a holder whose key
		/// is no longer in the list change nothing.
		/// </summary>
		private void OnExtraInformationCollapsed(string key)
		{
			var target = HolidayBalanceItems.FirstOrDefault(x => x.Key == key);

			if (target != null)
			{
				mStatesDictionary[key] = LinearDropdownState.Collapsed;
			}
		}

		/// <summary>
		/// Same key check as the collapse callback; marks the card as expanded so the next bind
		/// opens it again.
		/// </summary>
		private void OnExtraInformationExpanded(string key)
		{
			var target = HolidayBalanceItems.FirstOrDefault(x => x.Key == key);

			if (target != null)
			{
				mStatesDictionary[key] = LinearDropdownState.Expanded;
			}
		}
	}

	/// <summary>
	/// View holder for one card. It looks up its views once and turns dropdown state changes into
	/// arrow rotation, adapter callbacks and command calls.
	/// </summary>
	public class HolidayBalanceCardViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
	{
		IAnalyticsService AnalyticsService;

		LinearLayout mMoneyExplanationWrapper;
		LinearLayout mHoursExplanationWrapper;
		LinearLayout mFillerLayout;

		public HolidayBalanceCardViewHolder(View view, Action<string> expandAction, Action<string> collapseAction) : base(view)
		{
			TitleText = view.FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.layout_holiday_balance_card_title);
			DateText = view.FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.layout_holiday_balance_card_date);

			HourExplanationText = view.FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.layout_holiday_balance_card_hours_explanation);
			HourText = view.FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.layout_holiday_balance_card_hours_number);
			MoneyExplanationText = view.FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.layout_holiday_balance_card_money_explanation);
			MoneyText = view.FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.layout_holiday_balance_card_money_number);

			MoreInformationTitleText = view.FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.layout_holiday_balance_card_more_information_title);
			MoreInformationText = view.FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.layout_holiday_balance_card_explanation);
			MoreInformationImageView = view.FindViewById<ImageView>(Resource.Id.layout_holiday_balance_card_more_information_switch);

			MoreInformationButton = view.FindViewById<LinearLayout>(Resource.Id.layout_holiday_balance_card_information_button);
			InformationDropdown = view.FindViewById<LinearDropdownLayout>(Resource.Id.layout_holiday_balance_card_information_container);

			mMoneyExplanationWrapper = view.FindViewById<LinearLayout>(Resource.Id.layout_holiday_balance_card_money);
			mHoursExplanationWrapper = view.FindViewById<LinearLayout>(Resource.Id.layout_holiday_balance_card_hours);
			mFillerLayout = view.FindViewById<LinearLayout>(Resource.Id.layout_holiday_balance_card_filler);

			// This must follow the lookups above because it needs both InformationDropdown and
			// MoreInformationButton.
			EnsureTrigger();

			AnalyticsService = DependencyUtils.Resolve<IAnalyticsService>();

			// During Expanding and Expanded the arrow is turned to 180 degrees, and otherwise it
			// is set back to 0. Only the settled states call back to the adapter and run
			// ExecuteCollapsibleCommand, so that command must already be set by a bind before a
			// user toggles the card.
			InformationDropdown.DropdownStateChanged += (sender, e) =>
			{
				switch (e.NewState)
				{
					case LinearDropdownState.Collapsed:
					{
						MoreInformationImageView.Rotation = 0;
						collapseAction(Key);
						InformationDropdown.ReInitializeIfNecessary();
						// The command receives true when the card has collapsed and false when it
						// has expanded.
						ExecuteCollapsibleCommand.Execute(true);
						break;
					}
					case LinearDropdownState.Collapsing:
					{
						MoreInformationImageView.Rotation = 0;
						break;
					}
					case LinearDropdownState.Expanded:
					{
						MoreInformationImageView.Rotation = 180;
						expandAction(Key);
						ExecuteCollapsibleCommand.Execute(false);
						break;
					}
					case LinearDropdownState.Expanding:
					{
						MoreInformationImageView.Rotation = 180;
						break;
					}
					default:
					{
						MoreInformationImageView.Rotation = 0;
						break;
					}
				}
			};
		}

		/// <summary>
		/// Makes MoreInformationButton the view that toggles the dropdown; the adapter calls this
		/// on each bind as well.
		/// </summary>
		public void EnsureTrigger()
		{
			InformationDropdown.Trigger = MoreInformationButton;
		}

		/// <summary>
		/// Shows only the money block. The filler is visible only when both blocks are shown.
		/// </summary>
		public void HideHours()
		{
			mHoursExplanationWrapper.Visibility = ViewStates.Gone;
			HourExplanationText.Visibility = ViewStates.Gone;
			HourText.Visibility = ViewStates.Gone;
			mFillerLayout.Visibility = ViewStates.Gone;

			mMoneyExplanationWrapper.Visibility = ViewStates.Visible;
			MoneyExplanationText.Visibility = ViewStates.Visible;
			MoneyText.Visibility = ViewStates.Visible;
		}

		/// <summary>
		/// Shows only the hours block and hides the filler, mirroring HideHours.
		/// </summary>
		public void HideAmount()
		{
			mHoursExplanationWrapper.Visibility = ViewStates.Visible;
			HourExplanationText.Visibility = ViewStates.Visible;
			HourText.Visibility = ViewStates.Visible;
			mFillerLayout.Visibility = ViewStates.Gone;

			mMoneyExplanationWrapper.Visibility = ViewStates.Gone;
			MoneyExplanationText.Visibility = ViewStates.Gone;
			MoneyText.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// Shows both blocks and the filler between them.
		/// </summary>
		public void HideNothing()
		{
			mHoursExplanationWrapper.Visibility = ViewStates.Visible;
			HourExplanationText.Visibility = ViewStates.Visible;
			HourText.Visibility = ViewStates.Visible;
			mFillerLayout.Visibility = ViewStates.Visible;

			mMoneyExplanationWrapper.Visibility = ViewStates.Visible;
			MoneyExplanationText.Visibility = ViewStates.Visible;
			MoneyText.Visibility = ViewStates.Visible;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		/// <summary>
		/// Key of the item this holder currently shows, passed to the adapter's expand and collapse
		/// callbacks.
		/// </summary>
		public string Key { get; set; }

		public AndroidX.AppCompat.Widget.AppCompatTextView TitleText { get; private set; }

		public AndroidX.AppCompat.Widget.AppCompatTextView DateText { get; private set; }

		public AndroidX.AppCompat.Widget.AppCompatTextView HourExplanationText { get; private set; }

		public AndroidX.AppCompat.Widget.AppCompatTextView HourText { get; private set; }

		public AndroidX.AppCompat.Widget.AppCompatTextView MoneyExplanationText { get; private set; }

		public AndroidX.AppCompat.Widget.AppCompatTextView MoneyText { get; private set; }

		public AndroidX.AppCompat.Widget.AppCompatTextView MoreInformationTitleText { get; private set; }

		public AndroidX.AppCompat.Widget.AppCompatTextView MoreInformationText { get; private set; }

		public LinearLayout MoreInformationButton { get; private set; }

		public LinearDropdownLayout InformationDropdown { get; private set; }

		public ImageView MoreInformationImageView { get; private set; }

		/// <summary>
		/// Set by the adapter on each bind and run whenever the dropdown finishes collapsing or
		/// expanding.
		/// </summary>
		public IMvxCommand ExecuteCollapsibleCommand { get; set; }
	}
}
