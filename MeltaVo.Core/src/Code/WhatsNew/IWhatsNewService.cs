/*
 * Declares one async check for a first launch at the current version.
 */
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.WhatsNew;
public interface IWhatsNewService
{
    Task<bool> IsFirstLaunchForCurrentVersion();
}
