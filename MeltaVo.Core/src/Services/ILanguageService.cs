using System.Threading.Tasks;
using MileFen.Core.Services.Common;

namespace MeltaVo.Core.Services
{
    /// <summary>
    /// Extends ICurrentLanguageCodeService with asynchronous language access.
    /// </summary>
    public interface ILanguageService : ICurrentLanguageCodeService
    {
        event System.EventHandler<LanguageChangedEventArgs> LanguageChanged;

        Task<LanguageType> CurrentLanguageAsync();

        /// <summary>
        /// The language chosen or restored so far, null before any is known.
        /// </summary>
        LanguageType? CurrentLanguage();

        /// <summary>
        /// Success or failure is reported through the callbacks.
        /// </summary>
        Task SwitchLanguageAsync(LanguageType language, System.Func<Task> onSuccess, System.Func<ServiceStatus, Task> onFailure);
    }
}
