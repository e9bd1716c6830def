/*
 * Wraps a GoFormData instance in a messenger message, so subscribers receive the updated form data
 * together with its sender.
 */
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Model.GoRegistration;

namespace MeltaVo.Core.ViewModels.Go
{
    public class GoFormDataChangedMessage : MvxMessage 
    {
        public GoFormDataChangedMessage(object sender,  GoFormData updatedFormData) : base(sender)
        {
            UpdatedFormData = updatedFormData;
        }

        /// <summary>
        /// Assigned only in the constructor; the private setter keeps receivers from replacing it.
        /// </summary>
        public GoFormData UpdatedFormData { get; private set; }
    }
}
