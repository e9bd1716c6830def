/*
 * Sets up the fixed life cycle of a server message: it appears, types, shows, then leaves and
 * hides. Animation-finished and timer-finished ids alternate, and each id is reused, so the
 * current state decides which step it triggers.
 */
using MeltaVo.Core.Helpers;
using MeltaVo.Core.Model.Support.Enums;
namespace MeltaVo.Core.ViewModels.Support.FiniteStateMachines
{
    public class ServerMessageFiniteStateMachine : FiniteStateMachine<SupportState>
    {
        private int animationFinishedActionId;
        private int timerFinishedActionId;

        public ServerMessageFiniteStateMachine(int animationId, int timerFinishedId)
        {
            animationFinishedActionId = animationId;
            timerFinishedActionId = timerFinishedId;
            AddStep(SupportState.Appearing, SupportState.Typing, animationFinishedActionId);
            AddStep(SupportState.Typing, SupportState.UpdatingCorrect, timerFinishedActionId);
            AddStep(SupportState.UpdatingCorrect, SupportState.Normal, animationFinishedActionId);
            // A second timer expiry, this time in Normal, starts the disappearance.
            AddStep(SupportState.Normal, SupportState.Disappearing, timerFinishedActionId);
            AddStep(SupportState.Disappearing, SupportState.Hidden, animationFinishedActionId);
        }
    }
}
