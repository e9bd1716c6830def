/*
 * Declares two async entry points for the app manager, InitAsync and Reinitialize.
 */
using System.Threading.Tasks;

namespace MeltaVo.Core.Managers;
public interface IAppManager
{
    Task InitAsync();

    Task Reinitialize();
}
