/*
 * Messenger message published when the user confirms a quit reason for Go. It carries the chosen
 * reason and the Go popup to open next. It also carries a Type, returned by GetParent, which the
 * sender fills with its Parent.
 */
using System;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Model.Go;
using MeltaVo.Core.ViewModels;
using MeltaVo.Core.ViewModels.Go.ActivateDeactivate;

namespace MeltaVo.Core.SubViewModels
{
    public class SubViewModelQuitGoConfirmedMessage : MvxMessage
    {
        private Type _parent;

        public SubViewModelQuitGoConfirmedMessage(object sender, Type parent, GoQuitProvidedReason goQuitProvidedReason, GoSettingsPopupType goSettingsPopupTypeToOpenNext)
        : base(sender)
        {
            _parent = parent;
            GoQuitProvidedReason = goQuitProvidedReason;
            GoSettingsPopupTypeToOpenNext = goSettingsPopupTypeToOpenNext;
        }

        public Type GetParent()
        {
            return _parent;
        }

        public GoQuitProvidedReason GoQuitProvidedReason { get; private set; }
        public GoSettingsPopupType GoSettingsPopupTypeToOpenNext { get; private set; }
    }
}
