/*
 * Binds the timesheet overview header: a week-selection row, a start action and an expandable
 * information dropdown with question and answer texts. The constructor stores two plain callbacks
 * and an async command, finds the child views and only then subscribes handlers, because
 * SetupEventHandlers uses those views. Taps on the week-selection row and on the start action
 * invoke their callbacks, while expanding or collapsing the dropdown runs the command with true
 * for expanded and false for collapsed. The text views are exposed so callers can fill them in,
 * and Dispose removes each subscription made in SetupEventHandlers.
 */
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Commands;
using MeltaVo.Droid.Source.Layouts;
using System;
using Android.Views;
using MeltaVo.Droid.Source.Layouts.LinearDropdown;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace MeltaVo.Droid.Source.Fragments.Timesheet.Adapter
{
    public class TimeSheetOverviewHeaderViewHolder : RecyclerView.ViewHolder
    {
        // Header elements
        private LinearLayout weekSelectionTriggerLayout;
        /// <summary>
        /// A LinearLayout that takes taps through its Click event, so the whole layout acts as the
        /// start button.
        /// </summary>
        private LinearLayout startButton;

        public ImageView InformationHeaderIconImageView { get; private set; }
        public LinearDropdownLayout InformationDropdownLayout { get; private set; }

        public AppCompatTextView WeekSelectionTitleTextView { get; private set; }
        public AppCompatTextView WeekSelectionSelectedWeekTextView { get; private set; }
        public AppCompatTextView WeekSelectionStartButtonTextView { get; private set; }

        public AppCompatTextView WeekSelectionMoreInfoQuestionTextView { get; private set; }
        public AppCompatTextView WeekSelectionMoreInfoAnswerTextView { get; private set; }

        // Event callbacks
        private Action onSelectWeekClicked;
        private Action onStartWeekClicked;
        /// <summary>
        /// Receives true when the dropdown reaches Expanded and false when it reaches Collapsed.
        /// </summary>
        private IMvxAsyncCommand<bool> showMoreInfoCommand;

        public TimeSheetOverviewHeaderViewHolder(View view, Action selectOptionClicked, Action startWeekOptionClicked, IMvxAsyncCommand<bool> showMoreInfoCommand) : base(view)
        {
            this.showMoreInfoCommand = showMoreInfoCommand;

            onSelectWeekClicked = selectOptionClicked;
            onStartWeekClicked = startWeekOptionClicked;

            weekSelectionTriggerLayout = view.FindViewById<LinearLayout>(Resource.Id.item_listitem_select_week);
            startButton = view.FindViewById<LinearLayout>(Resource.Id.item_listitem_select_week_actions_startbutton);

            InformationDropdownLayout = view.FindViewById<LinearDropdownLayout>(Resource.Id.item_listitem_missingsheets_information);

            WeekSelectionTitleTextView = view.FindViewById<AppCompatTextView>(Resource.Id.item_listitem_select_week_title_textview);
            WeekSelectionSelectedWeekTextView = view.FindViewById<AppCompatTextView>(Resource.Id.item_listitem_select_week_currentselected_textview);
            WeekSelectionStartButtonTextView = view.FindViewById<AppCompatTextView>(Resource.Id.item_listitem_select_week_actions_startbutton_label);

            WeekSelectionMoreInfoQuestionTextView = view.FindViewById<AppCompatTextView>(Resource.Id.item_listitem_missingsheets_information_question);
            WeekSelectionMoreInfoAnswerTextView = view.FindViewById<AppCompatTextView>(Resource.Id.item_listitem_missingsheets_information_answer);

            // Runs last so every view it subscribes to has already been looked up.
            SetupEventHandlers();
        }

        private void SetupEventHandlers()
        {
            weekSelectionTriggerLayout.Click += OnWeekSelectionLayoutClicked;
            startButton.Click += OnStartButtonClicked;

            InformationDropdownLayout.DropdownStateChanged += OnDropdownStateChanged;
        }

        private void OnDropdownStateChanged(object sender, DropdownStateChangedEventArgs e)
        {
            // Any new state other than Expanded or Collapsed is ignored, so the command runs only
            // for those two.
            if (e.NewState == LinearDropdownState.Expanded || e.NewState == LinearDropdownState.Collapsed)
            {
                // For example, expanding passes true; the returned task is not awaited, so the
                // handler returns at once while the command continues.
                showMoreInfoCommand?.ExecuteAsync(e.NewState == LinearDropdownState.Expanded);
            }
        }

        // Handlers
        private void OnWeekSelectionLayoutClicked(object sender, EventArgs e)
        {
            // A null callback leaves taps on the week-selection row without effect.
            onSelectWeekClicked?.Invoke();
        }

        private void OnStartButtonClicked(object sender, EventArgs e)
        {
            // A null callback leaves taps on the start action without effect.
            onStartWeekClicked?.Invoke();
        }

        private void UnloadEventHandlers()
        {
            // Removes exactly the handlers added in SetupEventHandlers, so the views stop
            // referencing this holder.
            weekSelectionTriggerLayout.Click -= OnWeekSelectionLayoutClicked;
            startButton.Click -= OnStartButtonClicked;

            InformationDropdownLayout.DropdownStateChanged -= OnDropdownStateChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                UnloadEventHandlers();

            base.Dispose(disposing);
        }
    }
}
