/*
 * Holds a set of transitions over states of type T, each keyed by its source state and an integer
 * id, and answers which state follows a given state for a given id. Subclasses build the graph
 * through AddStep, which requires each new step to touch a state already in the graph. Callers
 * then query it through GetNextState or IsIdValidForState, which both look up the step in the
 * shared steps set.
 */
namespace MeltaVo.Core.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A simple finite state machine based on the <see href="https://mitpress.mit.edu/sicp/">SICP</see>
    /// implementation: <see href="https://mitpress.mit.edu/sicp/full-text/sicp/book/node77.html">f-m</see>.
    /// </summary>
    /// <typeparam name="T">A value type defining the states.</typeparam>
    public abstract class FiniteStateMachine<T> where T : struct
    {
        /// <summary>
        /// One transition: from a state, triggered by an id, to a target state.
        /// </summary>
        protected class Step
        {
            public T From { get; set; }
            public T To { get; set; }
            public int Id { get; set; }

            /// <summary>
            /// Hash and equality use only From and Id, so two steps with the same source and id but
            /// different targets count as equal in the set; this is what lets AddStep reject a
            /// second transition for the same pair.
            /// </summary>
            public override int GetHashCode()
            {
                int hash = 17;
                int prime = 486187739;

                hash = hash * prime + From.GetHashCode();
                hash = hash * prime + Id.GetHashCode();

                return hash;
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                Step step = obj as Step;

                if (step == null)
                {
                    return false;
                }

                return From.Equals(step.From) && Id.Equals(step.Id);
            }
        }

        /// <summary>
        /// Shared by AddStep and the lookups; its uniqueness rule comes from Step equality.
        /// </summary>
        protected HashSet<Step> steps = new HashSet<Step>();

        protected FiniteStateMachine()
        {
        }

        protected void AddStep(Step step)
        {
            // The first step is always accepted; after that a step must share a state with some
            // existing step, in either direction. For example, with only A→B stored, C→A is
            // accepted and C→D is rejected.
            bool stepIsConnectedToGraph = steps.Count == 0;

            foreach (Step s in steps)
            {
                if (s.To.Equals(step.To) || s.To.Equals(step.From))
                {
                    stepIsConnectedToGraph = true;

                    break;
                }

                if (s.From.Equals(step.From) || s.From.Equals(step.To))
                {
                    stepIsConnectedToGraph = true;

                    break;
                }
            }

            if (!stepIsConnectedToGraph)
            {
                throw new ArgumentException("Step could not be added to graph because it would not be " +
                    $"connected to the rest of the graph.\n" +
                    $"From: {step.From}, To: {step.To}.");
            }

            // Runs after the connectivity check, so a disconnected duplicate reports the
            // connection error instead.
            if (!steps.Add(step))
            {
                throw new ArgumentException($"Can't add steps with the same From ({step.From}) and Id ({step.Id}).");
            }
        }

        protected void AddStep(T from, T to, int id)
        {
            Step step = new Step
            {
                From = from,
                To = to,
                Id = id
            };

            AddStep(step);
        }

        public virtual T GetNextState(T currentState, int id)
        {
            Step step = GetStep(currentState, id);

            return GetNextState(step, currentState, id);
        }

        protected T GetNextState(Step step, T currentState, int id)
        {
            if (step == null)
            {
                throw new ArgumentException($"No next state could be found for state {currentState} and id {id}.");
            }

            return step.To;
        }

        public bool IsIdValidForState(T currentState, int id)
        {
            return GetStep(currentState, id) != null;
        }

        private Step GetStep(T currentState, int id)
        {
            // Filters by id first, then returns the first match whose From equals the current
            // state; null means the pair has no transition.
            IEnumerable<Step> matchingSteps = steps.Where(x => x.Id == id);

            if (matchingSteps.Any())
            {
                foreach (Step step in matchingSteps)
                {
                    if (step.From.Equals(currentState))
                    {
                        return step;
                    }
                }
            }

            return null;
        }
    }
}
