namespace MeltaVo.Core.SubViewModels.Navigation.Model
{
    // Select which category navigation is available under
    public enum NavigationCategory
    {
        /// <summary>
        /// Members carry implicit values from their order, so keep new categories at the end if the
        /// numbers are stored or compared.
        /// </summary>
        Finances,
        Planning,
        GoJobAlert,
        TimeSheet,
        Profile,
        Security,
        Contact,
        General,
        YachtNetwork,
        Health,
        MyAgreements
    }
}
