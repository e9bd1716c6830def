/*
 * Gives tab pages a command that awaits PublishCloseParent; each read of the property builds a new
 * command.
 */
using MvvmCross.Commands;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common.Modals;

public abstract class BaseMultiPageModalSubViewModel : BaseTabViewModel
{
    public IMvxAsyncCommand CloseParentCommand => new MvxAsyncCommand(ExecuteCloseParentCommand);

    private async Task ExecuteCloseParentCommand()
    {
        await PublishCloseParent();
    }

}
