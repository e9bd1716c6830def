using System;

namespace MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels.Events
{
    /// <summary>
    /// Defines the event data for when the visibility of the finance message stack should change.
    /// </summary>
    public class FinanceMessageVisibilityShouldChangeEventArgs : EventArgs
    {
        #region Public Properties
        /// <summary>
        /// Gets the flag indicating whether the information message should be shown or not.
        /// </summary>
        /// <value><c>true</c> if the message should be shown; otherwise, <c>false</c>.</value>
        public bool ShouldShowMessage { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Tells the view whether to show the information message area instead of the list.
        /// </summary>
        public FinanceMessageVisibilityShouldChangeEventArgs(bool show)
        {
            ShouldShowMessage = show;
        }
        #endregion
    }
}
