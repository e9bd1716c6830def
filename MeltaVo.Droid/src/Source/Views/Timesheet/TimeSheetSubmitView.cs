/*
 * Runs the timesheet week screen. Once the view model has placements, one card is added per
 * placement. A card's template rows, lines, memo row and footer open the line editor, the memo
 * editor or view model commands. Line edits come back through the two result receivers, which call
 * OnPlacementUpdated to refresh the view model and the changed card. Memo edits are held in a
 * MemoEditState and written onto the placement's memo line. An open line or memo edit is saved
 * with the instance state and reopened after a rebuild, once every card exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MileFen.Droid.Source.Molecules.Loaders;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Model.Timesheet.Lines;
using MeltaVo.Core.Model.Timesheet.Templates;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.TimeSheet;
using MeltaVo.Droid.Source.Views.Timesheet.Popup;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Calculation;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Input;
using MeltaVo.Droid.Source.Views.Timesheet.State;
using MeltaVo.Droid.Source.Views.Timesheet.TimesheetList;
using MeltaVo.Droid.Source.Views.Timesheet.Translation;
using MeltaVo.Droid.Source.Widgets;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.MultiLingual;
using MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.InputState;
using SoftInput = Android.Views.SoftInput;

namespace MeltaVo.Droid.Source.Views.Timesheet
{
    /// <summary>
    /// One timesheet week: a card per placement, the line editor over the window for the hours and
    /// kilometres of a line, the memo editor, save draft and submit. An edit in progress survives a
    /// rebuild of the screen.
    /// </summary>
    [Activity(Label = @"Timesheet", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class TimeSheetSubmitView : BaseView<TimeSheetSubmitViewModel>
    {
        /// <summary>
        /// Bundle key of the JSON-serialized memo edit; it is only written when the memo editor is
        /// open at the save.
        /// </summary>
        private const string StateKeyMemoEdit = "TimeSheetSubmitView_MemoEditState";

        private AutoSizingHeaderWidgetView headerWidgetView;
        private LinearLayout cardsWrapper;
        private View saveDraftButton;
        private View memoEditor;
        private EditText memoTextView;
        private BlockingLoader blockingLoader;

        private TimesheetLineEditor lineEditor;
        /// <summary>
        /// Stores the line editor's open edit into the instance state bundle and loads it back
        /// after a rebuild.
        /// </summary>
        private TimesheetSavedStateHandler savedStateHandler;
        private BillableEditResultReceiver billableResultReceiver;
        private NonBillableEditResultReceiver nonBillableResultReceiver;
        private ISheetTranslator sheetTranslator;
        /// <summary>
        /// Set by StartMemoEdit and cleared by StopMemoEdit, so it is non-null exactly while the
        /// memo editor is shown; back handling and state saving test it for that.
        /// </summary>
        private MemoEditState memoEditState;
        private MvxSubscriptionToken timeChangedToken;

        private readonly List<PlacementTimesheetCardWidgetView> cards = new List<PlacementTimesheetCardWidgetView>();
        /// <summary>
        /// Set on the first AppendPlacementCards run. This keeps the ready event and the check at
        /// the end of OnCreate from both adding the cards.
        /// </summary>
        private bool cardsRequested;

        public TimeSheetSubmitView() : base(Resource.Layout.activity_timesheet_submit)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            headerWidgetView = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.header_widget_view);
            headerWidgetView.OnLeftButtonClicked += async (sender, e) => await ViewModel?.BackCommand?.ExecuteAsync();
            cardsWrapper = FindViewById<LinearLayout>(Resource.Id.timesheet_submit_cards);
            saveDraftButton = FindViewById(Resource.Id.timesheet_submit_save_draft);
            memoEditor = FindViewById(Resource.Id.timesheet_submit_memo_editor);
            memoTextView = FindViewById<EditText>(Resource.Id.timesheet_submit_memo_text);
            FindViewById(Resource.Id.timesheet_submit_memo_done).Click += OnMemoDoneClicked;

            var translationService = ViewModel.TimesheetTranslationService;
            memoTextView.Hint = translationService.Get(TimesheetTextKey.MemoEditHintText);
            FindViewById<TextView>(Resource.Id.timesheet_submit_memo_done).Text = translationService.Get(TimesheetTextKey.MemoFinishText);
            sheetTranslator = new CorePlacementSheetTranslator(translationService);

            // The line editor is placed over the window's decor view, so it covers the whole
            // screen. It is initialized here, before any card exists that could start an edit.
            lineEditor = new TimesheetLineEditor((FrameLayout)Window.DecorView, new UndefinedPopupHeightCalculator(), new CoreSheetEditorTranslator(translationService), ViewModel);
            lineEditor.Initialize();
            savedStateHandler = new TimesheetSavedStateHandler(lineEditor);
            // Both receivers report a committed or deleted line through OnPlacementUpdated.
            billableResultReceiver = new BillableEditResultReceiver(OnPlacementUpdated);
            nonBillableResultReceiver = new NonBillableEditResultReceiver(OnPlacementUpdated);

            blockingLoader = new BlockingLoader(this);
            var bindingSet = this.CreateBindingSet<TimeSheetSubmitView, TimeSheetSubmitViewModel>();
            bindingSet.Bind(blockingLoader).For(loader => loader.Active).To(vm => vm.IsLoaderVisible);
            bindingSet.Apply();

            // The returned token is kept because OnDestroy needs it to unsubscribe, and an
            // MvvmCross subscription lives only as long as its token is referenced.
            timeChangedToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<TimeHasChangedMessage>(message => ViewModel?.TimeChangedCommand.Execute(null));
            ViewModel.OnSaveableStateChanged += OnSaveableStateChanged;
            ViewModel.PlacementInfoReadyForEditting += OnPlacementInfoReadyForEditting;
            // Called once directly so the save draft button starts from the view model's current
            // state rather than the layout's default.
            OnSaveableStateChanged(this, EventArgs.Empty);

            // A restored or already initialized view model raised its event before this view
            // listened to it.
            if (ViewModel.PlacementInfoReady)
            {
                AppendPlacementCards();
            }
        }

        private void OnPlacementInfoReadyForEditting(object sender, EventArgs e)
        {
            // The event may come from a background thread, so the cards are built on the UI
            // thread.
            RunOnUiThread(AppendPlacementCards);
        }

        private void OnSaveableStateChanged(object sender, EventArgs e)
        {
            RunOnUiThread(() => saveDraftButton.Enabled = ViewModel.HasUnsavedChanges);
        }

        /// <summary>
        /// Adds one card per placement, in the order of the placements.
        /// </summary>
        private void AppendPlacementCards()
        {
            if (cardsRequested || ViewModel?.Placements == null)
                return;
            cardsRequested = true;

            var translations = new PlacementSheetTranslations(ViewModel.AccessPlacementDeniedText, ViewModel.WorkingHoursNotSupportedText, ViewModel.MoreInformationTitle, ViewModel.MoreInformationText);
            // Placements are copied once so every task and the expected count share the same
            // snapshot.
            var placements = ViewModel.Placements.ToList();
            for (int i = 0; i < placements.Count; i++)
            {
                // Each placement gets its own async task, given its index. Every finished task
                // reports to OnCardAppended with the total, and the last one to finish triggers
                // RestoreEdits.
                new AppendPlacementCardsAsyncTask(this, cardsWrapper, placements[i], translations, sheetTranslator, null, result => OnCardAppended(result, placements.Count)).Execute(i);
            }
        }

        private void OnCardAppended(PlacementCardAppendResult result, int expectedCount)
        {
            var card = result.CreatedCard;
            // A template row starts a new line, so no existing line is passed; the final bool
            // selects kilometres instead of hours.
            card.BillableTemplateRowClicked += (s, e) => StartBillableEdit(e.Placement, e.BillableHourTemplate, null, false);
            card.KilometerTemplateRowClicked += (s, e) => StartBillableEdit(e.Placement, e.KilometerTemplate, null, true);
            card.NonBillableTemplateRowClicked += (s, e) => StartNonBillableEdit(e.Placement, null);
            // An existing line is matched back to its template by abbreviation and percentage;
            // with no match, StartBillableEdit gets a null template and opens nothing.
            card.BillableLineClicked += (s, e) => StartBillableEdit(e.Placement, e.Placement.WorkingHoursLineTemplates?.FirstOrDefault(t => t.Abbreviation == e.BillableLine.Abbreviation && t.Percentage == e.BillableLine.Percentage), e.BillableLine, false);
            // Kilometre templates must also match on IsBillable. This keeps a billable and a
            // non-billable kilometre template with the same abbreviation and percentage apart.
            card.KilometerLineClicked += (s, e) => StartBillableEdit(e.Placement, e.Placement.KilometersLineTemplates?.FirstOrDefault(t => t.Abbreviation == e.KilometerLine.Abbreviation && t.Percentage == e.KilometerLine.Percentage && t.IsBillable == e.KilometerLine.IsBillable), e.KilometerLine, true);
            card.NonBillableLineClicked += (s, e) => StartNonBillableEdit(e.Placement, e.NonBillableLine);
            card.MemoRowClicked += (s, e) => StartMemoEdit(new MemoEditState(true, e.Placement, e.Placement.MemoLine?.Memo));
            card.FooterOpened += (s, e) => ViewModel.ShowMoreInfoCommand.Execute(new ShowMoreInfoParameters(true, true));
            card.FooterClosed += (s, e) => ViewModel.ShowMoreInfoCommand.Execute(new ShowMoreInfoParameters(true, false));
            cards.Add(card);

            // Restoring waits for the last card, so a reopened edit finds every card in place.
            // With three placements, the third callback to arrive calls RestoreEdits, whichever
            // task that is.
            if (cards.Count == expectedCount)
            {
                RestoreEdits();
            }
        }

        private void StartBillableEdit(Placement placement, ITemplateHasDepartments template, ILineHasDepartments line, bool useKilometers)
        {
            // Without a template there is nothing to edit, so the click is ignored.
            if (placement == null || template == null)
                return;
            // A fresh input counts as a new line; the block below turns it into an edit of the
            // clicked line.
            var input = new BillableHourEditInput(placement, template);
            if (line != null)
            {
                input.IsNewLine = false;
                // Department and project are found by code in the template's lists; a code that is
                // no longer listed leaves the selection null.
                input.SelectedDepartment = template.Departments?.FirstOrDefault(d => d.Code == line.DepartmentCode);
                input.SelectedProject = template.Projects?.FirstOrDefault(p => p.Code == line.ProjectCode);
                // Kilometre and hour lines hold different day entry types; a line that is not a
                // KilometersLine is read as a WorkingHoursLine.
                input.TimeRegistration = line is KilometersLine kilometers ? InputOf(kilometers) : InputOf((WorkingHoursLine)line);
            }
            lineEditor.StartBillableEdit(input, billableResultReceiver, useKilometers);
        }

        private void StartNonBillableEdit(Placement placement, HoursLine line)
        {
            // Placements without an other-hours template offer no non-billable edit.
            if (placement?.OtherHoursLineTemplate == null)
                return;
            var input = new NonBillableHourEditInput(placement, placement.OtherHoursLineTemplate);
            if (line != null)
            {
                input.IsNewLine = false;
                // The clicked line's template is found among the other-hours templates by
                // abbreviation and percentage; no match leaves it null.
                input.SelectedTemplate = placement.OtherHoursLineTemplate.Templates?.FirstOrDefault(t => t.Abbreviation == line.Abbreviation && t.Percentage == line.Percentage);
                input.TimeRegistration = InputOf(line);
            }
            lineEditor.StartNonBillableEdit(input, nonBillableResultReceiver);
        }

        /// <summary>
        /// The hours or kilometres of a filled line, in the form the hour edit widget reads (the
        /// reverse of the result receivers' FillDayEntryFor).
        /// </summary>
        private static WeekInputState InputOf<T>(DayLine<T> line) where T : BaseDayEntry
        {
            var input = new WeekInputState();
            // An hours entry fills Hours and Minutes, for example 7 and 30 for 7:30. Any other
            // entry is read as kilometres from its Value, and a missing entry gives 0 kilometres.
            void Day(DayValue value, BaseDayEntry entry)
            {
                if (entry is HoursDayEntry hours)
                {
                    value.Hours = hours.Hours;
                    value.Minutes = hours.Minutes;
                }
                else
                {
                    value.Kilometers = entry?.Value ?? 0;
                }
            }
            Day(input.Monday, line.Monday);
            Day(input.Tuesday, line.Tuesday);
            Day(input.Wednesday, line.Wednesday);
            Day(input.Thursday, line.Thursday);
            Day(input.Friday, line.Friday);
            Day(input.Saturday, line.Saturday);
            Day(input.Sunday, line.Sunday);
            return input;
        }

        /// <summary>
        /// A committed or deleted line changed the placement in place: the view model gets its
        /// placements again and the placement's card shows the change.
        /// </summary>
        private void OnPlacementUpdated(Placement placement)
        {
            // The placement was changed in place, so the same collection is passed back for the
            // view model to take in the change.
            ViewModel.UpdateInput(ViewModel.Placements);
            // A null placement reloads every card; otherwise only the cards whose Placement is ==
            // the given one are reloaded.
            foreach (var card in cards.Where(c => placement == null || c.Placement == placement))
            {
                card.Reload(true);
            }
        }

        #region Memo

        private void StartMemoEdit(MemoEditState state)
        {
            // A placement without a memo template has no memo to open.
            if (state?.PlacementForEdit == null || state.PlacementForEdit.MemoLineTemplate == null)
                return;
            // The command's argument tells whether the placement has no memo yet.
            ViewModel.OpenMemoCommand.Execute(string.IsNullOrEmpty(state.PlacementForEdit.MemoLine?.Memo));
            memoEditState = state;
            // A final placement gets the read-only title and a disabled text field, so Done only
            // closes the editor.
            var isFinal = state.PlacementForEdit.IsFinal();
            FindViewById<TextView>(Resource.Id.timesheet_submit_memo_title).Text = ViewModel.TimesheetTranslationService.Get(isFinal ? TimesheetTextKey.MemoReadOnlyTitleText : TimesheetTextKey.MemoTitleText);
            // The text comes from the state rather than the placement, so a restored edit shows
            // what was typed before the rebuild.
            memoTextView.Text = state.MemoText ?? string.Empty;
            memoTextView.Enabled = !isFinal;
            memoEditor.Visibility = ViewStates.Visible;
        }

        private void OnMemoDoneClicked(object sender, EventArgs e)
        {
            var placement = memoEditState?.PlacementForEdit;
            if (placement == null)
                return;
            // Nothing is written for a final placement or for unchanged text; a null memo counts
            // as empty. A missing memo line is first created from the memo template.
            if (!placement.IsFinal() && memoTextView.Text != (placement.MemoLine?.Memo ?? string.Empty))
            {
                (placement.MemoLine ?? placement.Create(placement.MemoLineTemplate)).Memo = memoTextView.Text;
                ViewModel.ReadyMemoCommand.Execute(null);
                OnPlacementUpdated(placement);
            }
            StopMemoEdit();
        }

        private void StopMemoEdit()
        {
            memoEditState = null;
            memoEditor.Visibility = ViewStates.Gone;
        }

        #endregion

        #region Saved state

        protected override void OnSaveInstanceState(Bundle outState)
        {
            savedStateHandler.Store(outState);
            if (memoEditState != null)
            {
                // The field's text is copied into the state just before serializing, because
                // MemoText otherwise holds only the text the editor opened with.
                memoEditState.MemoText = memoTextView.Text;
                outState.PutString(StateKeyMemoEdit, DependencyUtils.Resolve<IMvxJsonConverter>().SerializeObject(memoEditState));
            }
            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// Reopens the line or memo that was being edited when the screen was rebuilt, on the
        /// screen's own placement with the same number.
        /// </summary>
        private void RestoreEdits()
        {
            // RestoredData is null on a first start, so there is nothing to reopen.
            if (RestoredData == null)
                return;
            var state = savedStateHandler.Load(RestoredData);
            // The edit is reopened on the screen's own placement with the saved number rather than
            // the loaded one, so a commit changes the object the cards show.
            var placement = ViewModel.Placements.FirstOrDefault(p => p.PlacementNumber == state.Placement?.PlacementNumber);
            // Billable is checked first. The saved widget state is passed on so the typed hours
            // come back instead of the line's stored ones.
            if (state.WasEdittingBillable && placement != null && state.WorkingHoursLineTemplate != null)
            {
                var input = new BillableHourEditInput(placement, state.WorkingHoursLineTemplate)
                {
                    IsNewLine = state.WasEdittingNewLine,
                    SelectedDepartment = state.SelectedDepartment,
                    SelectedProject = state.SelectedProject
                };
                lineEditor.StartBillableEdit(input, billableResultReceiver, state.WasEdittingKilometers, state.HoursInputWidgetParcelableState);
            }
            else if (state.WasEdittingNonBillable && placement?.OtherHoursLineTemplate != null)
            {
                var input = new NonBillableHourEditInput(placement, placement.OtherHoursLineTemplate)
                {
                    IsNewLine = state.WasEdittingNewLine,
                    SelectedTemplate = state.SelectedNonBillableHoursLineTemplate
                };
                lineEditor.StartNonBillableEdit(input, nonBillableResultReceiver, state.HoursInputWidgetParcelableState);
            }

            // The memo edit is restored separately from a line edit. If no placement has the saved
            // number, StartMemoEdit gets null and opens nothing.
            var memo = RestoredData.GetString(StateKeyMemoEdit);
            if (!string.IsNullOrEmpty(memo))
            {
                var memoState = DependencyUtils.Resolve<IMvxJsonConverter>().DeserializeObject<MemoEditState>(memo);
                var memoPlacement = ViewModel.Placements.FirstOrDefault(p => p.PlacementNumber == memoState.PlacementForEdit?.PlacementNumber);
                StartMemoEdit(new MemoEditState(true, memoPlacement, memoState.MemoText));
            }
        }

        #endregion

        /// <summary>
        /// Back closes an open editor first; otherwise the view model decides, asking first when
        /// there are unsaved changes.
        /// </summary>
        public override bool HandleBackPress()
        {
            // The line editor gets the back press first. Only when it does not handle it is an
            // open memo editor closed; only after that does the view model's back command run.
            if (lineEditor != null && lineEditor.HandleBackpress())
                return true;
            if (memoEditState != null)
            {
                StopMemoEdit();
                return true;
            }
            ViewModel?.BackCommand?.ExecuteAsync();
            // Returns true in every case; leaving the screen is left to BackCommand.
            return true;
        }

        protected override void OnDestroy()
        {
            // Unhooked so the view model's events no longer reach this destroyed activity.
            if (ViewModel != null)
            {
                ViewModel.OnSaveableStateChanged -= OnSaveableStateChanged;
                ViewModel.PlacementInfoReadyForEditting -= OnPlacementInfoReadyForEditting;
            }
            if (timeChangedToken != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<TimeHasChangedMessage>(timeChangedToken);
            }
            lineEditor?.Destruct();
            base.OnDestroy();
        }
    }
}
