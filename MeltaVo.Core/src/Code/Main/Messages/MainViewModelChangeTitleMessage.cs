/*
 * Messenger message carrying a title string. LeaveDORVIMEXViewModel publishes one with its
 * localized header title whenever its view appears.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Code.Main.Messages
{
    public class MainViewModelChangeTitleMessage : MvxMessage
    {
        public string Title { get; private set; }

        public MainViewModelChangeTitleMessage(object sender, string title) : base(sender)
        {
            Title = title;
        }
    }
}
