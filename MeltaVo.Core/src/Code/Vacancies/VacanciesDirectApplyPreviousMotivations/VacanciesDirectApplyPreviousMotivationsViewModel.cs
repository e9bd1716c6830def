/*
 * Modal screen where the user picks one of their earlier job-application motivations. Prepare
 * turns the JSON list from the navigation parameter into PreviousMotivations, and CurrentIndex
 * marks the selected entry. Apply reads the motivation at CurrentIndex, stores it through the
 * temporary data service under a fixed key and closes the modal. If the list is still empty when
 * the view appears, the screen closes itself and shows a general error toast. The list and the
 * index are both saved to and reloaded from the state bundle.
 */
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Extensions;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Vacancies.Common;
using MeltaVo.Core.Code.Vacancies.VacanciesDirectApplyForm;
using MeltaVo.Core.Services;
using static MeltaVo.Core.Messages.Messages;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using System.Drawing;
using MileFen.Core.Resources;
using System;

namespace MeltaVo.Core.Code.Vacancies.VacanciesDirectApplyPreviousMotivations
{
    [Modal]
    public class VacanciesDirectApplyPreviousMotivationsViewModel : BaseViewModel, IMvxViewModel<VacanciesDirectApplyPreviousMotivationsNavigationParameter>
    {
        /// <summary>
        /// Key that the stored selection is written under, so any reader of the chosen motivation
        /// must use this same constant.
        /// </summary>
        public const string StorageKeyVacanciesDirectApplyPreviousMotivationsNavigationParameter = "VacanciesDirectApplyPreviousMotivationsKey";

        private readonly ITemporaryDataService _temporaryDataService;
        private readonly IMvxJsonConverter _jsonConverter;

        public static string AnalyticsComponentName => ScreenAnalytics.VacanciesDirectApplyPreviousmotivations;

        public string ScreenTitle => TextService.Format(vacancies_directapplypreviousmotivations_title, TextType.Title);
        public string ApplyButtonText => TextService.Format(vacancies_directapplypreviousmotivations_apply_action, TextType.Action);
        public string ImageResourceClose => "basic_close";
        private int _currentIndex = 0;
        /// <summary>
        /// The setter drops any value outside 0 to Count - 1. For example, with three items, 2 is
        /// accepted and 3 is ignored. With an empty list every assignment is ignored and the index
        /// stays at its current value.
        /// </summary>
        public int CurrentIndex
        {
            get
            {
                return _currentIndex;
            }
            set
            {
                if (value >= 0 && value <= PreviousMotivations.Count - 1)
                {
                    _currentIndex = value;
                    RaisePropertyChanged(nameof(CurrentIndex));
                }
            }
        }
        public MvxObservableCollection<JobApplication> PreviousMotivations { get; } = new MvxObservableCollection<JobApplication>();
        
        public bool HeaderHasCurve => new OpcoOverrideBool(
            false,
            true,
            false);
        public float CurveHeight => 20;
        private RgnGradientColor _headerBackgroundColor = new OpcoOverrideGradientColor(
            new RgnGradientColor(
                OpcoColors.SolneriaColors.BrandPrimary,
                OpcoColors.SolneriaColors.BrandPrimary,
                180),
                OpcoColors.RalrenorColors.BrandPrimaryGradient1,
                new RgnGradientColor(
                    OpcoColors.PrinoraColors.BrandPrimary1,
                    OpcoColors.PrinoraColors.BrandPrimary1,
                    180));
        public RgnGradientColor HeaderBackgroundColor
        {
            get => _headerBackgroundColor;
            set
            {
                _headerBackgroundColor = value;
                RaisePropertyChanged(() => HeaderBackgroundColor);
            }
        }
        public Color HeaderTextTintColor => new OpcoOverrideColor(
            MileFen.Core.Resources.OpcoColors.SolneriaColors.BrandTertiary,
            MileFen.Core.Resources.OpcoColors.RalrenorColors.UIWhite,
            MileFen.Core.Resources.OpcoColors.PrinoraColors.BrandSecondary1);
        public Color DividerBackgroundColor => Color.Transparent;
        
        /// <summary>
        /// A new command instance is built each time this getter is read.
        /// </summary>
        public IMvxAsyncCommand ApplyCommand => new MvxAsyncCommand(ExecuteApplyCommand);

        public VacanciesDirectApplyPreviousMotivationsViewModel(ITemporaryDataService temporaryDataService, IMvxJsonConverter jsonConverter)
        {
            _temporaryDataService = temporaryDataService;
            _jsonConverter = jsonConverter;
        }

        /// <summary>
        /// A null parameter or an empty JSON string leaves PreviousMotivations empty, and
        /// ViewAppeared then closes the screen.
        /// </summary>
        public void Prepare(VacanciesDirectApplyPreviousMotivationsNavigationParameter parameter)
        {
            if (parameter == null)
            {
                return;
            }
            
            if (!string.IsNullOrEmpty(parameter.PreviousMotivations))
            {
                UpdatePreviousMotivations(_jsonConverter.DeserializeObject<System.Collections.Generic.List<JobApplication>>(parameter.PreviousMotivations));
            }
        }
        
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            // PreviousMotivations is saved together with the index, because the index is only
            // meaningful against the same list.
            SaveStateToBundle(bundle, nameof(PreviousMotivations), PreviousMotivations);
            SaveStateToBundle(bundle, nameof(CurrentIndex), CurrentIndex);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            // The list is reloaded before CurrentIndex is assigned, because the CurrentIndex
            // setter checks against PreviousMotivations.Count. An index beyond the list's current
            // size is discarded.
            ReloadFromBundle(state, nameof(PreviousMotivations), PreviousMotivations);
            CurrentIndex = ReloadFromBundle(state, nameof(CurrentIndex), CurrentIndex);
        }
        
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // ViewAppeared returns without waiting. The emptiness check and the close run later on
            // the main thread, which is also where Prepare's list update is queued.
            Task.Run(async () =>
            {
                await InvokeOnMainThreadAsync(async () =>
                {
                    if (PreviousMotivations.Count == 0)
                    {
                        await NavigationService.Close(this);
                        // The toast is tagged with the direct-apply form's analytics name rather
                        // than this screen's.
                        await AppToastService.ShowToastForGeneralError(VacanciesDirectApplyFormViewModel.AnalyticsComponentName, nameof(ViewAppeared));
                    }
                });
            });
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// The bound collection is replaced on the main thread because its change notifications
        /// reach the view.
        /// </summary>
        private void UpdatePreviousMotivations(System.Collections.Generic.ICollection<JobApplication> newItems)
        {
            InvokeOnMainThread(() =>
            {
                PreviousMotivations.ReplaceWith(newItems);
            });
        }

        /// <summary>
        /// Indexing PreviousMotivations when it is empty throws, and that case ends up in the catch
        /// branch along with any storage failure.
        /// </summary>
        private async Task ExecuteApplyCommand()
        {
            try
            {
                // Only ChosenPreviousMotivation is filled in; PreviousMotivations stays unset in
                // the stored parameter.
                var chosenOption = new VacanciesDirectApplyPreviousMotivationsNavigationParameter
                {
                    ChosenPreviousMotivation = PreviousMotivations[CurrentIndex].Motivation
                };
            
                // The selection is stored before the modal closes, so it is already in place once
                // the screen is gone.
                await _temporaryDataService?.StoreSelection(StorageKeyVacanciesDirectApplyPreviousMotivationsNavigationParameter, chosenOption);
                await NavigationService.Close(this);
            }
            catch (Exception)
            {
                // Any exception still closes the modal first and then shows the general error
                // toast.
                await NavigationService.Close(this);
                await AppToastService.ShowToastForGeneralError(VacanciesDirectApplyFormViewModel.AnalyticsComponentName, nameof(ExecuteApplyCommand));
            }
        }
    }
}
