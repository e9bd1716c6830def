/*
 * Runs the first page of the Go quit popup. The user picks one of four reasons, can explain the
 * last one in free text, and presses next. Prepare builds the four rows, which share one click
 * command, and OnReasonClicked keeps only one of them selected. The selection and the text are
 * written to the state bundle, and ReloadFromBundle keeps the index for Prepare to reapply. Next
 * builds a GoQuitProvidedReason, sends analytics and publishes a
 * SubViewModelQuitGoConfirmedMessage naming the next popup. Close sends analytics and calls
 * RaiseExit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.Go;
using MeltaVo.Core.SubViewModels;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Go.ActivateDeactivate;

namespace MeltaVo.Core.ViewModels.Go.ActivateDeactivate
{
    public class GoSettingsPopupSingleSelectionSubViewModel : BaseSubViewModel, IMvxWizardSubViewModel
    {
        public const string AnalyticsComponentName = "gosettingspopup";
        private const string AnalyticsControlTypeButton = "button";
        private const string AnalyticsControlTypeIconButton = "iconbutton";
        private const string AnalyticsActionTypeClick = "click";
        private const string AnalyticsFunctionalityClose = "close";
        private const string AnalyticsFunctionalityNext = "next";
        private const string AnalyticsFunctionalityQuit = "quit";
        private const string AnalyticsLabelInitial = "initial";

        /// <summary>
        /// The value -1 means no restored selection. It is set only by ReloadFromBundle and read
        /// only in Prepare.
        /// </summary>
        private int _selectedItem = -1;
        private List<GoQuitReasonTableItem> _reasonTableItems = new List<GoQuitReasonTableItem>();
        private string _headerImageName;
        private bool _textInputVisible;
        private bool _isFirstButtonEnabled;
        private string _otherReasonExplanation;
        public string TextTitle => Text.Get("go.quit.popup.pageone.title");
        public string QuitReasonOne => Text.Get("go.quit.popup.pageone.reason.notifications");
        public string QuitReasonTwo => Text.Get("go.quit.popup.pageone.reason.holiday");
        public string QuitReasonThree => Text.Get("go.quit.popup.pageone.reason.not.interested");
        public string QuitReasonFour => Text.Get("go.quit.popup.pageone.reason.other");

        public string PlaceholderOtherQuitReason => Text.Get("go.quit.popup.pageone.placeholder.give.reason");
        public string NextButtonText => Text.Get("go.quit.popup.pageone.button.next");
        /// <summary>
        /// The page reports itself valid whether or not a reason is selected.
        /// </summary>
        public bool IsValid => true;

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Each read creates a new command instance.
        /// </summary>
        public IMvxCommand ClosePageClickedCommand => new MvxCommand(ClosePageTriggerdByIconButton);
        public IMvxCommand ButtonNextClickedCommand => new MvxCommand(GoToConfirmationStep);

        /// <summary>
        /// Raised after each reason click, once the selection and the text input visibility are
        /// updated.
        /// </summary>
        public event EventHandler DataChanged;

        [MvxInject]
        public IMvxJsonConverter JsonConverter { get; set; }

        private void RaiseDataChanged()
        {
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Bundle keys for the selected row index and the free-text reason.
        /// </summary>
        private const string KeySelectedIndexItem = "SelectedItem";
        private const string KeyQuitReason = "QuitReason";
        public string HeaderImageName
        {
            get => _headerImageName;
            set
            {
                _headerImageName = value;
                RaisePropertyChanged(() => HeaderImageName);
            }
        }

        public bool TextInputVisible
        {
            get => _textInputVisible;
            set
            {
                _textInputVisible = value;
                RaisePropertyChanged(() => TextInputVisible);
            }
        }

        public bool IsFirstButtonEnabled
        {
            get => _isFirstButtonEnabled;
            set
            {
                _isFirstButtonEnabled = value;
                RaisePropertyChanged(() => IsFirstButtonEnabled);
            }
        }

        public List<GoQuitReasonTableItem> ReasonTableItems
        {
            get => _reasonTableItems;
            private set
            {
                _reasonTableItems = value;
                RaisePropertyChanged(() => ReasonTableItems);
            }
        }

        public string OtherReasonExplanation
        {
            get => _otherReasonExplanation;
            set
            {
                _otherReasonExplanation = value;
                RaisePropertyChanged(() => OtherReasonExplanation);
            }
        }

        public override void Prepare()
        {
            base.Prepare();
            // Indexes 0 to 3 match the labels GoQuitProvidedReason maps. The last row, "other", is
            // the one that shows the text input.
            ReasonTableItems.Add(new GoQuitReasonTableItem(0, QuitReasonOne, ReasonClickedCommand));
            ReasonTableItems.Add(new GoQuitReasonTableItem(1, QuitReasonTwo, ReasonClickedCommand));
            ReasonTableItems.Add(new GoQuitReasonTableItem(2, QuitReasonThree, ReasonClickedCommand));
            ReasonTableItems.Add(new GoQuitReasonTableItem(3, QuitReasonFour, ReasonClickedCommand));

            // Reapplies a selection restored by ReloadFromBundle, which takes effect only if the
            // reload ran before Prepare. An index with no matching row selects nothing.
            if (_selectedItem >= 0)
            {
                foreach (GoQuitReasonTableItem item in ReasonTableItems)
                {
                    if (item.Index == _selectedItem)
                    {
                        item.IsSelected = true;
                    }
                }
            }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // OnReasonClicked keeps at most one row selected, so at most one index is written
            // here.
            foreach (GoQuitReasonTableItem item in ReasonTableItems)
            {
                if (item.IsSelected)
                {
                    bundle.Data.Add(KeySelectedIndexItem, item.Index.ToString());
                }
            }

            // Empty text is not saved, so a later reload leaves TextInputVisible unchanged.
            if (!string.IsNullOrEmpty(OtherReasonExplanation))
            {
                bundle.Data.Add(KeyQuitReason, OtherReasonExplanation);
            }
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            if (state.Data.ContainsKey(KeySelectedIndexItem))
            {
                // The index is stored as a string and parsed back here. It is applied to the rows
                // only in Prepare.
                _selectedItem = NumberUtils.ParseInt(state.Data[KeySelectedIndexItem]);
            }
            if (state.Data.ContainsKey(KeyQuitReason))
            {
                OtherReasonExplanation = state.Data[KeyQuitReason];
                // Saved text means the "other" row was chosen, so the input is shown again.
                TextInputVisible = true;
            }
        }

        /// <summary>
        /// Expects the clicked row's index as its parameter.
        /// </summary>
        private IMvxCommand ReasonClickedCommand => new MvxCommand<int>(OnReasonClicked);
        private void OnReasonClicked(int index)
        {
            // Selects only the row at the given position and clears the rest. An out-of-range
            // index clears every row.
            for (int i = 0; i < ReasonTableItems.Count; i++)
            {
                ReasonTableItems[i].IsSelected = i == index;
            }

            // The text input shows only while the last row is selected. For example, clicking
            // index 3 shows it and clicking index 1 hides it.
            TextInputVisible = ReasonTableItems.Last().IsSelected;
            // Raised explicitly because the list instance itself does not change.
            RaisePropertyChanged(() => ReasonTableItems);
            // Once any reason is clicked the button stays enabled, since nothing here disables it
            // again.
            IsFirstButtonEnabled = true;
            RaiseDataChanged();
        }

        private void ClosePageTriggerdByIconButton()
        {
            // Builds the id "gosettingspopup.quit.iconbutton.close.click". It is sent with the
            // label "initial".
            string analyticsControlId = string.Join(".",
                AnalyticsComponentName, AnalyticsFunctionalityQuit, AnalyticsControlTypeIconButton, AnalyticsFunctionalityClose, AnalyticsActionTypeClick);
            AnalyticsService.Send(analyticsControlId, new AnalyticsOverrideDictionary() { { "override.label", AnalyticsLabelInitial } });
            RaiseExit();
        }

        private void GoToConfirmationStep()
        {
            // With no row selected, ReasonIndex stays -1 and the analytics label is "initial".
            GoQuitProvidedReason goQuitProvidedReason = new GoQuitProvidedReason();
            foreach (GoQuitReasonTableItem item in ReasonTableItems)
            {
                if (item.IsSelected)
                {
                    goQuitProvidedReason.ReasonIndex = item.Index;
                    // Free text is kept only for the last row. For any other reason it is dropped,
                    // so GetReason falls back to the index label.
                    goQuitProvidedReason.OtherReasonExplanation = item.Index == ReasonTableItems.Last().Index ? OtherReasonExplanation : null;
                    break;
                }
            }
            // Builds the id "gosettingspopup.quit.button.next.click".
            string analyticsControlId = string.Join(".",
                AnalyticsComponentName, AnalyticsFunctionalityQuit, AnalyticsControlTypeButton, AnalyticsFunctionalityNext, AnalyticsActionTypeClick);
            AnalyticsService.Send(analyticsControlId, new AnalyticsOverrideDictionary() { { "override.label", goQuitProvidedReason.CustomLabelAnalytics } });

            // Only index 0, notifications, leads to QuitView2A. Every other index leads to
            // QuitView2B, including -1 when nothing is selected.
            GoSettingsPopupType goSettingsPopupTypeToOpenNext = goQuitProvidedReason.ReasonIndex == 0 ? GoSettingsPopupType.QuitView2A : GoSettingsPopupType.QuitView2B;

            // The ?. means that when no messenger resolves, nothing is published.
            DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new SubViewModelQuitGoConfirmedMessage(this, Parent, goQuitProvidedReason, goSettingsPopupTypeToOpenNext));
        }
    }
}
