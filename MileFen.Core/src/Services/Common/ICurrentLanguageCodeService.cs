namespace MileFen.Core.Services.Common
{
    public interface ICurrentLanguageCodeService
    {
        /// <summary>
        /// The culture name of the app language, e.g. "nl"; null or empty when none is set.
        /// </summary>
        string CurrentLanguageCode();
    }
}
