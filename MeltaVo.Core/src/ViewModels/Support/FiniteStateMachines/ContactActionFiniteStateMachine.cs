/*
 * Drives a contact-action support item through its display states, where two states branch on the
 * same trigger: the Error flag decides the outcome when typing ends, and ResultStatus decides it
 * when the action completes. Each step records source, target, action id, error flag and an
 * optional result, and the constructor registers them with the base machine. The GetNextState
 * override looks up the matching step itself for Typing and Normal and hands it to the base, while
 * every other state uses the base's own lookup. Set Error or ResultStatus before feeding the
 * matching action id.
 */
using System;
using System.Linq;
using MeltaVo.Core.Helpers;
using MeltaVo.Core.Model.Support.Enums;
namespace MeltaVo.Core.ViewModels.Support.FiniteStateMachines
{
    public class ContactActionFiniteStateMachine : FiniteStateMachine<SupportState>
    {
        private int animationFinishedActionId;
        private int actionCompletedActionId;
        private int timerFinishedActionId;

        public ContactActionFiniteStateMachine(int animationId, int actionCompletedId, int timerFinishedId)
        {
            animationFinishedActionId = animationId;
            actionCompletedActionId = actionCompletedId;
            timerFinishedActionId = timerFinishedId;
            AddStep(SupportState.Appearing, SupportState.Typing, animationFinishedActionId);
            AddStep(SupportState.Typing, SupportState.UpdatingCorrect, timerFinishedActionId);
            // Same source and action id as the step above; only the error flag tells them apart,
            // and it is matched against the Error property.
            AddStep(SupportState.Typing, SupportState.UpdatingIncorrect, timerFinishedActionId, true);
            AddStep(SupportState.UpdatingCorrect, SupportState.Normal, animationFinishedActionId);
            AddStep(SupportState.UpdatingIncorrect, SupportState.Error, animationFinishedActionId);
            // From Normal, a completed action leads to Disappearing for a Negative result and to
            // Finished otherwise; GetStep turns every other result into null so that it matches
            // the step below.
            AddStep(SupportState.Normal, SupportState.Disappearing, actionCompletedActionId, false, SupportReplyType.Negative);
            AddStep(SupportState.Error, SupportState.Disappearing, actionCompletedActionId);
            AddStep(SupportState.Normal, SupportState.Finished, actionCompletedActionId);
        }

        private void AddStep(SupportState from, SupportState to, int actionId, bool error = false, SupportReplyType? resultStatus = null)
        {
            ContactStep step = new ContactStep() { From = from, To = to, Id = actionId, Error = error, ResultStatus = resultStatus };
            AddStep(step);
        }

        protected class ContactStep : Step
        {
            public bool Error { get; set; }
            public SupportReplyType? ResultStatus { get; set; }

            public override int GetHashCode()
            {
                var result = 17;
                const int prime = 486187739;

                result = base.GetHashCode();
                result = result * prime + Error.GetHashCode();
                result = result * prime + ResultStatus.GetHashCode();
                return result;
            }

            /// <summary>
            /// Equality compares source state, action id, error flag and result but ignores the
            /// target state.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;


                var step = obj as ContactStep;
                if (step == null) return false;
                return From.Equals(step.From) && Id.Equals(step.Id) && Error.Equals(step.Error) && ResultStatus.Equals(step.ResultStatus);
            }
        }

        public bool Error { get; set; }
        public SupportReplyType ResultStatus { get; set; }

        public override SupportState GetNextState(SupportState currentState, int id)
        {
            if (currentState == SupportState.Typing)
            {
                var step = GetStep(currentState, id, Error);
                return GetNextState(step, currentState, id);
            }
            else if (currentState == SupportState.Normal)
            {
                var step = GetStep(currentState, id, false, ResultStatus);
                return GetNextState(step, currentState, id);
            }

            return base.GetNextState(currentState, id);
        }

        private Step GetStep(SupportState currentState, int id, bool error = false, SupportReplyType? resultStatus = null)
        {
            var steps = this.steps.Where(x => x.Id.Equals(id)).Select(x => x as ContactStep);
            // Only Negative survives; any other result becomes null, so a non-Negative reply in
            // Normal matches the Normal-to-Finished step.
            resultStatus = resultStatus == SupportReplyType.Negative ? resultStatus : null;
            // Returns null when no step has this id, or when none of them also matches the source
            // state, error flag and normalized result.
            return steps.Count() == 0 ? null : steps.FirstOrDefault(x => x.From.Equals(currentState) && x.Error.Equals(error) && x.ResultStatus.Equals(resultStatus));
        }
    }
}
