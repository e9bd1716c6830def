using System;

namespace MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels.Events
{
    /// <summary>
    /// Defines the event data for when the loading state of finance data is changed.
    /// </summary>
    public class FinanceLoadingStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the value indicating if finance data is being loaded.
        /// </summary>
        /// <value><c>true</c> if isloading; otherwise, <c>false</c>.</value>
        public bool IsLoading { get; private set; }

        /// <summary>
        /// Carries only the new loading state, true while finance data is loading.
        /// </summary>
        public FinanceLoadingStateChangedEventArgs(bool isLoading)
        {
            IsLoading = isLoading;
        }
    }
}
