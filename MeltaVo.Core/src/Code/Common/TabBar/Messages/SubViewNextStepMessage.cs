/*
 * Messenger message holding only a sender, which BaseTabBarViewModel routes to OnNextStep.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Code.Common.TabBar.Messages
{
  public class SubViewNextStepMessage : MvxMessage
  {
    #region Constructors

    public SubViewNextStepMessage(object sender) : base(sender)
    {
    }

    #endregion
  }
}
