namespace MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels.Events
{
    /// <summary>
    /// Defines the event data for when the availability of finance data is changed.
    /// </summary>
    public class FinanceDataAvailablityChangedEventArgs
    {


        #region Public Properties
        /// <summary>
        /// Gets the value indicating if finance data is available.
        /// </summary>
        /// <value><c>true</c> if finance data is available; otherwise, <c>false</c>.</value>
        public bool FinanceDataAvailable { get; private set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Records whether finance data is available, as given by the caller.
        /// </summary>
        public FinanceDataAvailablityChangedEventArgs(bool dataAvailable)
        {
            FinanceDataAvailable = dataAvailable;
        }
        #endregion
    }
}
