/*
 * MvvmCross messenger message carrying an updated GoStatus, with the sender handed to the
 * MvxMessage base constructor.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Code.Go.Common
{
    public class GoActiveStatusChangedMessage : MvxMessage
    {
        #region Constructors
        public GoActiveStatusChangedMessage(object sender, GoStatus updatedGoStatus)
            : base(sender)
        {
            UpdatedGoStatus = updatedGoStatus;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Only the constructor sets this.
        /// </summary>
        public GoStatus UpdatedGoStatus { get; private set; }
        #endregion
    }
}
