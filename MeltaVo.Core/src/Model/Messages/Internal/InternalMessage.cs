/*
 * Display model of an in-app message with a title, body, hide command and hide flag, plus action
 * texts, action commands and destinations.
 */
using System.Collections.Generic;
using MvvmCross.Commands;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Model.Messages.Internal
{
    public class InternalMessage
    {
        public string MessageId { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public string HideText { get; set; }
        /// <summary>
        /// These lists are get-only and start empty for each instance, so callers fill them instead
        /// of assigning new ones.
        /// </summary>
        public List<string> ActionTexts { get; } = new List<string>();  
        public List<IMvxAsyncCommand> ActionCommands { get; } = new List<IMvxAsyncCommand>();
        public InternalMessageType MessageType { get; set; }
        public List<string> CallToActionDestinations { get; } = new List<string>();
        public IMvxAsyncCommand<string> HideCommand { get; set; }
        public bool DisableHide { get; set; }
    }
}
