/*
 * Messenger message that BaseTabBarViewModel routes to OnCloseParent, carrying a settable
 * Cancelled flag besides its sender.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Code.Common.TabBar.Messages
{
  public class SubViewCloseParentMessage : MvxMessage
  {
    #region Properties

    public bool Cancelled { get; set; }

    #endregion

    #region Constructors

    public SubViewCloseParentMessage(object sender) : base(sender)
    {
    }

    #endregion
  }
}
