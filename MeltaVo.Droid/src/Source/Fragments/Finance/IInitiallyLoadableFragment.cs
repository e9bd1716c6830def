namespace MeltaVo.Droid.Source.Fragments.Finance
{
    /// <summary>
    /// Created as initial attempt to keep track of Fragments that need to load data at the creation of the parent Fragment, 
    /// in order to skip refreshing in the recieved data changed behaviors.
    /// See: FinanceFragment.OnTransactionHistoryPullDataReceived for an example
    /// </summary>
    public interface IInitiallyLoadableFragment
    {
        /// <summary>
        /// Load data only if it has not been loaded yet, so a later data-changed callback can skip
        /// a second refresh.
        /// </summary>
        void LoadInitialDataWhenNecessary();
    }
}
