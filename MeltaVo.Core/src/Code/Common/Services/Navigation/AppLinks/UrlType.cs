namespace MeltaVo.Core.Code.Common.Services.Navigation.AppLinks
{
    /// <summary>
    /// Kinds of incoming URLs.
    /// </summary>
    public enum UrlType
    {
        // NOTE: This enum is also used to identify AppLinks, so be careful when renaming.
        VacancyDetail,
        VacancyOverview,
        DigitalOnboarding,
        Go,
        AccountActivation
    }
}
