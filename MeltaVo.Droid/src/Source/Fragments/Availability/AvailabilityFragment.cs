/*
 * Shows a pager of availability weeks and reacts to the week pages through messenger messages
 * instead of direct references: each week fragment publishes its lifecycle, day clicks and option
 * clicks, and this fragment subscribes to them while its view exists. A day click fills and opens
 * one reusable day dialog. A title click toggles the options dropdown and sets the arrow shown in
 * week titles, and the options either jump to the current week or request availability for the
 * week on screen. The clicked day and the dropdown state go into the saved-state bundle, are read
 * back in OnCreateView, and the dialog is reopened in OnResume. Subscriptions and handlers
 * attached in OnCreateView are removed in OnDestroyView.
 */
using System;
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.ViewPager.Widget;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android;
using MileFen.Core;
using MileFen.Core.Extensions;
using Android.Widget;
using MeltaVo.Core;
using MeltaVo.Core.Code.Main;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Entities.Availability;
using MeltaVo.Core.SubViewModels.Availability;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common.Services.SaveAndRestore;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Fragments.Availability.SingleDay;
using MeltaVo.Droid.Source.Fragments.Availability.SingleWeek;
using MeltaVo.Droid.Source.Fragments.Availability.SingleWeek.MvxEventMessages;
using MeltaVo.Droid.Source.Layouts;
using MeltaVo.Droid.Source.Layouts.LinearDropdown;
using LinearLayout = Android.Widget.LinearLayout;

namespace MeltaVo.Droid.Source.Fragments.Availability
{
    /// <summary>
    /// Register fixes the Java class name Android uses to recreate the fragment; the presentation
    /// attribute places it in the MainViewModel host's content frame and adds it to the back stack.
    /// </summary>
    [Register("meltavo.droid.source.fragments.availability.AvailabilityFragment")]
    [MvxFragmentPresentation(typeof (MainViewModel), Resource.Id.content_frame, AddToBackStack = true)]
    public class AvailabilityFragment : MvxBaseFragment<AvailabilitySubViewModel>
    {
        /// <summary>
        /// Arrow characters swapped inside week titles; up goes with an expanded options dropdown,
        /// down with a collapsed one.
        /// </summary>
        private const string CharacterUp = "▲";
        private const string CharacterDown = "▼";

        /// <summary>
        /// Bundle key for whether the options dropdown was expanded, read back to choose the title
        /// arrow.
        /// </summary>
        private const string StateKeyOptionsVisible = "AvailabilityOptionsVisible";

        private LinearDropdownLayout mOptionsLayout;
        private LinearLayout mTodayOption;
        private LinearLayout mNewRequestOption;
        private ViewPager mViewPager;
        
        private AvailabilityWeekPagerAdapter mAdapter;
        private AvailabilityDayDialog mDayDialog;
        /// <summary>
        /// Handler currently attached to the dialog's new-request option, kept so it can be
        /// detached when another day replaces it and in OnDestroyView.
        /// </summary>
        private EventHandler mCurrentNewRequestHandler;
        
        /// <summary>
        /// Holding the tokens in fields keeps the messenger subscriptions alive until OnDestroyView
        /// unsubscribes and disposes them.
        /// </summary>
        private MvxSubscriptionToken dayClickedToken;
        private MvxSubscriptionToken weekOptionClickToken;
        private MvxSubscriptionToken weekFragmentLifecycleToken;
        /// <summary>
        /// Day whose dialog is open, or null; it is saved as JSON, reopened in OnResume, and
        /// cleared when the dialog's close command runs.
        /// </summary>
        private AvailabilityDay _clickedDay;

        public override int LayoutResource => Resource.Layout.availability_layout;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            mOptionsLayout = RootView.FindViewById<LinearDropdownLayout>(Resource.Id.availability_options);
            mNewRequestOption = RootView.FindViewById<LinearLayout>(Resource.Id.availability_new_request);
            mTodayOption = RootView.FindViewById<LinearLayout>(Resource.Id.availability_today);

            // Default arrow is up; a restored state on the next line replaces it with the saved
            // dropdown state.
            CreateWithTitleArrowUp = true;

            // Restoring only sets fields, so it can run before the pager and the dialog exist.
            if (savedInstanceState != null) RestoreInstanceState(RestoredData);
            mViewPager = RootView.FindViewById<ViewPager>(Resource.Id.availability_view);
            mAdapter = new AvailabilityWeekPagerAdapter(ChildFragmentManager);
            mViewPager.Adapter = mAdapter;
            mViewPager.PageSelected += OnWeekPageSelected;
            // Every new view starts on the middle page, which the adapter maps to the current
            // week.
            ShowToday();

            // The close command clears the remembered day before passing the day on to the view
            // model.
            mDayDialog = new AvailabilityDayDialog(Activity, Resource.Style.AvailabilityDay) {
                CloseDayDialogCommand = new MvxAsyncCommand<AvailabilityDay>(ExecuteCloseDayDialogCommandAsync)
            };

            mTodayOption.Click += OnTodayOptionClicked;
            mNewRequestOption.Click += OnNewRequestOptionClicked;
            
            ViewModel.OnReceivedNewAvailabilityAdded += OnNewAvailabilityAdded; 
            
            // Week fragments reach this page only through these messages; if the messenger does
            // not resolve, the tokens stay null and week events are not handled.
            weekFragmentLifecycleToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<MvxWeekFragmentLifecycleMessage>(OnWeekFragmentLifecycleEvent);
            dayClickedToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<MvxAvailabilityDayClickedMessage>(OnSingleDayClicked);
            weekOptionClickToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<MvxAvailabilityWeekOptionClicked>(OnSingleWeekUIOptionClicked);
            
            return RootView;
        }
        
        public override void OnResume()
        {
            base.OnResume();

            // Reopens the dialog for a day restored from saved state, or one whose dialog was not
            // closed before the fragment paused; the view model's day command runs again as well.
            if (_clickedDay != null) OnSingleDayClicked(_clickedDay);
        }

        private void OnNewAvailabilityAdded(object sender, AvailabilityAddedEventArgs args)
        {
            if (mAdapter != null && mViewPager != null)
            {
                // Converts the year and week number to that week's first day and then to a pager
                // page; a page outside the accepted range leaves the pager where it is.
                var firstOfWeek = DateTimeExtensions.GetFirstDayOfWeek(args.Year, args.WeekOfYear);
                var position = mAdapter.GetPositionForDateTime(firstOfWeek);
                if (mAdapter.CanPresentPosition(position)) mViewPager.SetCurrentItem(position, true);
            }
        }
        
        private Task ExecuteCloseDayDialogCommandAsync(AvailabilityDay availabilityDay)
        {
            // Cleared first, even for a null day, so OnResume does not reopen a dialog that was
            // closed.
            _clickedDay = null;
            if (availabilityDay == null) return Task.CompletedTask;
            return ViewModel.CloseDayDialogCommand.ExecuteAsync(availabilityDay);
        }

        private void OnWeekPageSelected(object sender, ViewPager.PageSelectedEventArgs args)
        {
        }

        private void OnWeekTitleClicked()
        {
            // The state is read before toggling, so !expanded is the new state: an expanded
            // dropdown collapses, the arrow turns down and false is published.
            var expanded = mOptionsLayout.State == LinearDropdownState.Expanded;
            ToggleOptionBar();
            CreateWithTitleArrowUp = !expanded;

            DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new MvxDropdownStateChangedMessage(this, !expanded));
        }

        private void OnSingleDayClicked(AvailabilityDay availabilityDay)
        {
            // The command is started without awaiting; the dialog is filled and shown straight
            // away.
            ViewModel.AvailabilityDayClickedCommand?.ExecuteAsync(availabilityDay);
            // Detaching the previous day's handler leaves exactly one subscriber, so the
            // new-request option acts on this day and not on every day opened before.
            if (mCurrentNewRequestHandler != null) mDayDialog.OnNewRequestOptionClicked -= mCurrentNewRequestHandler;
            mCurrentNewRequestHandler = delegate(object sender, EventArgs e) { StartNewAvailabilityRequestView(availabilityDay, e); };
            mDayDialog.OnNewRequestOptionClicked += mCurrentNewRequestHandler;

            mDayDialog.DialogTitle = availabilityDay.DayTitleLabel;
            mDayDialog.CloseButtonText = ViewModel.StrClose;
            mDayDialog.RequestButtonText = ViewModel.NewRequestOptionText;
            mDayDialog.NoAvailabilitiesText = ViewModel.NoAvailabitiesForDayText;
            mDayDialog.AvailabilityDay = availabilityDay;

            mDayDialog.ShowSpecialDay = availabilityDay.AvailabilitySpecialDay != null;
            if (availabilityDay.AvailabilitySpecialDay != null)
            {
                // Color.ParseColor expects a form such as #RRGGBB or #AARRGGBB and throws on
                // strings it cannot parse.
                mDayDialog.SpecialDayColor = Color.ParseColor(availabilityDay.AvailabilitySpecialDay.ColorHexCode);
                mDayDialog.SpecialDayText = availabilityDay.AvailabilitySpecialDay.Description;
            }
            mDayDialog.Show();
        }

        private void StartNewAvailabilityRequestView(AvailabilityDay day, EventArgs e)
        {
            // Runs only with a live view model and when the command accepts the day; the result is
            // not awaited.
            if(ViewModel != null && ViewModel.RequestAvailabilityForDayCommand.CanExecute(day)) {
                ViewModel.RequestAvailabilityForDayCommand.ExecuteAsync(day);
            }
        }

        #region Week Options
        private void OnPreviousClicked()
        {
            // The view model is told of the step before the pager animates one page; ViewPager
            // clamps the target to its page range, so on the first or last page it stays put.
            ViewModel.PreviousWeekClickedCommand?.ExecuteAsync(null);
            mViewPager.SetCurrentItem(mViewPager.CurrentItem - 1, true);
        }

        private void OnNextClicked()
        {
            ViewModel.NextWeekClickedCommand?.ExecuteAsync(null);
            mViewPager.SetCurrentItem(mViewPager.CurrentItem + 1, true);
        }
        #endregion

        private void OnNewRequestOptionClicked(object sender, EventArgs e)
        {
            if (mViewPager != null && mAdapter != null)
            {
                // The request is for the week on screen, given as the week-based year from
                // GetYearOfWeek together with its week number.
                var dateTime = mAdapter.GetDateTimeForItem(mViewPager.CurrentItem);
                var weekInfo = new WeekInfo(dateTime.GetYearOfWeek(), dateTime.GetWeekOfYear());
                if (ViewModel.RequestAvailabilityInWeekCommand.CanExecute(weekInfo)) ViewModel.RequestAvailabilityInWeekCommand.ExecuteAsync(weekInfo);
            }
        }

        private void OnTodayOptionClicked(object sender, EventArgs e)
        {
            // The week info sent to the view model describes the week shown before the jump,
            // because ShowToday runs afterwards.
            var dateTime = mAdapter.GetDateTimeForItem(mViewPager.CurrentItem);
            var weekInfo = new WeekInfo(dateTime.GetYearOfWeek(), dateTime.GetWeekOfYear());

            ViewModel.ShowCurrentWeekCommand.ExecuteAsync(weekInfo);
            ShowToday();
        }

        private void ShowToday()
        {
            //Reset to current week
            mViewPager.SetCurrentItem(mAdapter.CurrentWeekPosition, true);
        }

        private void ToggleOptionBar(bool animated = true)
        {
            // Computed before Toggle, so the command receives the state the layout is moving to.
            var expanding = mOptionsLayout.State == LinearDropdownState.Collapsed;
            ViewModel.ButtonLayoutToggledCommand.ExecuteAsync(expanding);
            mOptionsLayout.Toggle(animated);
        }

        /// <summary>
        /// Arrow direction applied to week titles as week pages are created or restored; true means
        /// up, matching an expanded dropdown.
        /// </summary>
        public bool CreateWithTitleArrowUp { get; set; }

        private void OnWeekFragmentLifecycleEvent(MvxWeekFragmentLifecycleMessage lifecycleEvent)
        {
            switch (lifecycleEvent.Event)
            {
                case WeekFragmentLifeCycleEvent.Created:
                case WeekFragmentLifeCycleEvent.Restored:
                    var fragment = lifecycleEvent.Fragment;
                    
                    // Whichever arrow the title holds is replaced by the wanted one, e.g. "Week 12
                    // ▼" becomes "Week 12 ▲" when the arrow should be up; a title with neither
                    // arrow comes out unchanged.
                    var characterToReplace = fragment.WeekTitleText.Contains(CharacterUp) ? CharacterUp : CharacterDown;
                    var characterWanted = CreateWithTitleArrowUp ? CharacterUp : CharacterDown;
                    var replacedText = fragment.WeekTitleText.Replace(characterToReplace, characterWanted);
                    fragment.UpdateTitleText(replacedText);
                    
                    break;
            }
        }

        private void OnSingleWeekUIOptionClicked(MvxAvailabilityWeekOptionClicked clickedEvent)
        {
            // Options not listed here are ignored.
            switch (clickedEvent.ClickedOption)
            {
                case WeekFragmentOption.Previous:
                    OnPreviousClicked();
                    break;
                
                case WeekFragmentOption.Next:
                    OnNextClicked();
                    break;
                
                case WeekFragmentOption.Title:
                    OnWeekTitleClicked();
                    break;
            }
        }

        private void OnSingleDayClicked(MvxAvailabilityDayClickedMessage dayClickEvent)
        {
            // Remembered so it survives save and restore and is reopened on resume.
            _clickedDay = dayClickEvent.ClickedDay;
            OnSingleDayClicked(_clickedDay);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            // A null dropdown layout is saved as collapsed.
            outState.PutBoolean(StateKeyOptionsVisible, mOptionsLayout != null && mOptionsLayout.State == LinearDropdownState.Expanded);

            // The day is written only while a dialog is open and a JSON converter resolves;
            // otherwise no day key is stored and nothing reopens after restore.
            if (_clickedDay != null
                && DependencyUtils.Resolve<IMvxJsonConverter>() is IMvxJsonConverter jsonSerializer)
            {
                outState.PutString(nameof(_clickedDay), jsonSerializer.SerializeObject(_clickedDay));
            }

            base.OnSaveInstanceState(outState);
        }

        private void RestoreInstanceState(RestoredData restoredData)
        {
            if (restoredData == null) return;
            // The saved expanded flag becomes the arrow direction for week titles.
            CreateWithTitleArrowUp = restoredData.GetBoolean(StateKeyOptionsVisible);

            var dayModelState = restoredData.GetString(nameof(_clickedDay));
            // A missing or empty string leaves _clickedDay unchanged.
            if (!string.IsNullOrEmpty(dayModelState)
                && DependencyUtils.Resolve<IMvxJsonConverter>() is IMvxJsonConverter jsonSerializer)
            {
                _clickedDay = jsonSerializer.DeserializeObject<AvailabilityDay>(dayModelState);
            }
        }

        public override void OnDestroyView()
        {
            // Unsubscribing and then disposing the tokens stops week messages from reaching a
            // fragment whose view is gone.
            DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<MvxWeekFragmentLifecycleMessage>(weekFragmentLifecycleToken);
            DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<MvxAvailabilityDayClickedMessage>(dayClickedToken);
            DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<MvxAvailabilityWeekOptionClicked>(weekOptionClickToken);
            
            dayClickedToken?.Dispose();
            weekOptionClickToken?.Dispose();
            weekFragmentLifecycleToken?.Dispose();
                
            if(ViewModel != null) ViewModel.OnReceivedNewAvailabilityAdded -= OnNewAvailabilityAdded;
            if(mDayDialog != null && mCurrentNewRequestHandler != null) mDayDialog.OnNewRequestOptionClicked -= mCurrentNewRequestHandler;
            // A dialog still showing is dismissed here so it does not outlive the view it was
            // opened from.
            if(mDayDialog != null && mDayDialog.IsShowing) mDayDialog.Dismiss();
            if(mViewPager != null) mViewPager.PageSelected -= OnWeekPageSelected;
            
            base.OnDestroyView();
        }
    }
}
