using System.Threading.Tasks;
using MileFen.Core.Services.Common;

namespace MeltaVo.Core.Services
{
    /// <summary>
    /// Extends ICurrentLanguageCodeService with asynchronous language access.
    /// </summary>
    public interface ILanguageService : ICurrentLanguageCodeService
    {
        Task<LanguageType> CurrentLanguageAsync();

        /// <summary>
        /// Success or failure is reported through the callbacks.
        /// </summary>
        Task SwitchLanguageAsync(LanguageType language, System.Func<Task> onSuccess, System.Func<ServiceStatus, Task> onFailure);
    }
}
