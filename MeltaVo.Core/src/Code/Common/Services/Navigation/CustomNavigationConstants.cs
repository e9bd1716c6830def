namespace MeltaVo.Core.Code.Common.Services.Navigation
{
    /// <summary>
    /// Keys for presentation hints, for restoring navigation after an app update, and for app
    /// shortcuts.
    /// </summary>
    public static class CustomNavigationConstants
    {
        /// <summary>
        /// The presentation hint is to clear the backstack from the moment the viewmodel is opened
        /// For example opening a page like the payslips will clear the backstack so when pressing back
        /// It doesn't result in the login page any more (since there is nothing else in the backstack).
        /// </summary>
        public const string KeyPresentationHintClearBackstack = "Clearbackstack";

        /// <summary>
        /// Navigates to the page, or pops back to it if it is already in the stack, so no duplicate
        /// is pushed.
        /// </summary>
        public const string KeyPresentationHintNavigateToPageOrPopToPageInNavigationStack = "NavigateToOrPopToPageInStack";

        /// <summary>
        /// The viewmodeltype to open after the app update has been installed
        /// 
        /// if KeyRestoreViewModelTypeToOpen is not available then CleanNavigate is called with Herobanner as default
        /// </summary>
        public const string KeyRestoreViewModelTypeToOpen = "restore_viewmodeltype_to_open";

        /// <summary>
        /// The navigation parameter is needed for some pages as this one need certain parameter when navigating
        /// </summary>
        public const string KeyRestoreNavigationParameterToOpen = "restore_navigationparameter_to_open";

        /// <summary>
        /// The presentation hint for the viewmodeltype to open after the app update has been installed
        /// 
        /// if  KeyRestorePresentationHintForViewModelTypeToOpen is not available then only a single value is stated
        /// at core level where it could be that the presentation hint needs to be set for the platform specific ViewPresenter
        /// </summary>
        public const string KeyRestorePresentationHintForViewModelTypeToOpen = "restore_presentationhint_viewmodeltype_to_open";

        /// <summary>
        /// To be called from the MainActivity shortcut
        /// </summary>
        public const string KeyAppShortcutDaldarenGo = "home_daldarengo_shortcut";

        /// <summary>
        /// To be called from the MainActivity shortcut
        /// </summary>
        public const string KeyAppShortcutScheduleOverview = "home_schedule_shortcut";

        /// <summary>
        /// To be called from the MainActivity shortcut
        /// </summary>
        public const string KeyAppShortcutAvailability = "home_availability_shortcut";

        /// <summary>
        /// To be called from the MainActivity shortcut
        /// </summary>
        public const string KeyAppShortcutTimesheetOverview = "home_timesheetsoverview_shortcut";

        /// <summary>
        /// To be called from the MainActivity shortcut
        /// </summary>
        public const string KeyAppShortcutPayments = "home_payments_shortcut";

        /// <summary>
        /// To be called from the MainActivity shortcut
        /// </summary>
        public const string KeyAppShortcutVacancies = "home_vacancies_shortcut";

        /// <summary>
        /// To be called from the MainActivity when user taps on inbox notification
        /// </summary>
        public const string KeyAppShortcutInbox = "inbox";
    }
}
