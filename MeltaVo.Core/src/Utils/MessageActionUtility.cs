using MvvmCross.Commands;
using MeltaVo.Core.Factories;
using MeltaVo.Core.Model.Messages.Home;

namespace MeltaVo.Core.Utils
{
    /// <summary>
    /// Gives a home message the command that opens the screen its type belongs to.
    /// </summary>
    public static class MessageActionUtility
    {
        private const string NavigateOrigin = "home_message";

        public static void AddActionToHomeMessage(HomeMessage homeMessage)
        {
            if (homeMessage == null)
            {
                return;
            }

            AppScreen? screen = homeMessage.MessageType switch
            {
                HomeMessageType.GoJobRequestApproved => AppScreen.MyJobs,
                HomeMessageType.GoJobRequestRejected => AppScreen.MyJobs,
                HomeMessageType.GoJobRequestRejectedByUser => AppScreen.MyJobs,
                HomeMessageType.GoJobsAvailable => AppScreen.GoJobs,
                HomeMessageType.GoLastMinuteJobAvailable => AppScreen.GoJobs,
                HomeMessageType.ExtraShiftsAvailable => AppScreen.ExtraShifts,
                _ => null
            };

            if (screen == null)
            {
                return;
            }

            homeMessage.CallToActionDestination = screen.ToString();
            homeMessage.ActionCommand = new MvxAsyncCommand(() =>
            {
                var command = DependencyUtils.Resolve<INavigationCommandFactory>()?.Create(screen.Value, NavigateOrigin);
                command?.Execute(null);
                return Task.CompletedTask;
            });
        }
    }
}
