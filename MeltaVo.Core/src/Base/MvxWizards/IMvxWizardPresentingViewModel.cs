namespace MeltaVo.Core.Base.MvxWizards
{
    /// <summary>
    /// Only meant for wizards that remain in the backstack during the wizard. Useful for wizards that need to
    /// wait for input or cannot wait for input (e.g., wizards that open other Pages during the wizard processing).
    /// THE IMPLEMENTATOR OF THIS INTERFACE IS RESPONSIBLE FOR HANDLING ANY BACK BUTTON PRESS (e.g., AppShell) THAT
    /// COULD RESULT IN A WIZARD REMAINING IN THE BACKSTACK; THIS MEANS THAT THE IMPLEMENTATOR MUST DECIDE IF/WHERE
    /// TO HANDLE A BACK BUTTON PRESS TO IMPLEMENT THE BEHAVIOR REQUESTED BY THIS WIZARD-APEARENCE IN THE BACKSTACK.
    /// </summary>
    public interface IMvxWizardPresentingViewModel
    {
        /// <summary>
        /// Determines how many steps will the wizard have.
        /// </summary>
        public int StepCount { get; }

        /// <summary>
        /// Determines the current position (e.g., used to setup a method to proceed/move to the next step).
        /// </summary>
        public int CurrentPosition { get; }

        /// <summary>
        /// Updates the current position (e.g., used to setup a method to proceed/move to the next step).
        /// </summary>
        /// <param name="newPosition"></param>
        public void UpdatePosition(int newPosition);

        /// <summary>
        /// Moves one step back.
        /// </summary>
        public void Previous();

        /// <summary>
        /// Proceeds to the next step, which may not necessarily be the following one.
        /// </summary>
        public void Proceed(int numberOfStepsToSkip);

        /// <summary>
        /// The wizard finishes and goes back in the backstack.
        /// </summary>
        public void OnFinish();
    }
}
