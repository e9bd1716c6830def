/*
 * Tab view models report screen appearance when their tab shows, and ask their container through
 * the messenger to close or advance.
 */
using MeltaVo.Core.Code.Common.TabBar.Messages;
using MeltaVo.Core.Utils;
using MvvmCross.Plugin.Messenger;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common
{
  public abstract class BaseTabViewModel : BaseViewModel
  {
    public virtual void TabAppeared()
    {
      ScreenTracker?.ScreenAppeared(this);
    }

    public async Task PublishCloseParent(bool cancelled = false)
    {
      DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new SubViewCloseParentMessage(this) { Cancelled = cancelled });
      // Callers resume only after a fixed 350 ms pause following the publish; PublishNextStep has
      // no pause.
      await Task.Delay(350);
    }

    public Task PublishNextStep()
    {
      DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new SubViewNextStepMessage(this));
      return Task.CompletedTask;
    }
  }
}
