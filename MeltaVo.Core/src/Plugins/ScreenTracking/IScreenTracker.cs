using MvvmCross.ViewModels;

namespace MeltaVo.Core.Plugins.ScreenTracking
{
    using System;
    using MeltaVo.Core.ViewModels;
    using Code.Common;
    using BaseViewModel = MeltaVo.Core.Code.Common.BaseViewModel;

    /// <summary>
    /// Follows which view model is on screen and gives its analytics component name.
    /// </summary>
    public interface IScreenTracker
    {
        event EventHandler ScreenChanged;

        void ScreenAppeared(AbstractBaseViewModel viewModel);

        void ScreenAppeared(BaseViewModel viewModel);

        void ModalDisappeared();

        void WizardPageAppeared(AbstractBaseViewModel wizardViewModel, AbstractBaseViewModel wizardSubViewModel);

        string CurrentViewModelAnalyticsComponentName();

        string CurrentSubViewModelAnalyticsComponentName();

        /// <summary>
        /// Name of the most detailed sub view model on screen (a tab or wizard page), else of the
        /// screen itself.
        /// </summary>
        string CurrentMostDetailedSubViewModelAnalyticsComponentName();

        /// <summary>
        /// True while the pincode (unlock) screen is the one shown.
        /// </summary>
        Task<bool> IsPincodeView();

        /// <summary>
        /// With ignoreModalViewModels set, modal view models are skipped.
        /// </summary>
        string CurrentMostDetailedViewModelAnalyticsComponentName(bool ignoreModalViewModels = false);

        string PreviousViewModelAnalyticsComponentName();

        string PreviousMostDetailedViewModelAnalyticsComponentName();

        bool IsSubViewModel(Type viewModel);

        void ClearCurrentAnalyticsComponentName();

        /// <summary>
        /// The name suggests a null result when no view model is current.
        /// </summary>
        IMvxViewModel TryGetCurrentViewModel();

        string GetCurrentClassName();
    }
}
