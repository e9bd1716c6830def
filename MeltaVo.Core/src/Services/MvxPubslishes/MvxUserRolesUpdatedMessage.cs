/*
 * MvvmCross messenger message carrying a RoleInformation set given at construction. RoleSet cannot
 * be reassigned from outside.
 */
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Model;

namespace MeltaVo.Core.Services.MvxPubslishes
{
    public class MvxUserRolesUpdatedMessage : MvxMessage
    {
        public MvxUserRolesUpdatedMessage(object sender, RoleInformation newRoleSet) 
            : base(sender)
        {
            RoleSet = newRoleSet;
        }

        public RoleInformation RoleSet { get; private set; }
    }
}
