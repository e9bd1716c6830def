/*
 * Sets up the life cycle of a user message, which has no typing phase: it appears straight into
 * Normal, waits for the button-clicked id to start disappearing, and hides when that animation
 * finishes.
 */
using MeltaVo.Core.Helpers;
using MeltaVo.Core.Model.Support.Enums;
namespace MeltaVo.Core.ViewModels.Support.FiniteStateMachines
{
    public class UserMessageFiniteStateMachine : FiniteStateMachine<SupportState>
    {
        private int animationFinishedActionId;
        private int buttonClickedActionId;

        public UserMessageFiniteStateMachine(int animationId, int buttonClickedId)
        {
            animationFinishedActionId = animationId;
            buttonClickedActionId = buttonClickedId;
            AddStep(SupportState.Appearing, SupportState.Normal, animationFinishedActionId);
            AddStep(SupportState.Normal, SupportState.Disappearing, buttonClickedActionId);
            AddStep(SupportState.Disappearing, SupportState.Hidden, animationFinishedActionId);
        }
    }
}
