using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Base.MvxMessages
{
    /// <summary>
    /// Used to instruct the adequate ViewModels to load data after a search for vacancies.
    /// </summary>
    public class RequestNavigateToVacanciesListPageMessage : MvxMessage
    {
        /// <summary>
        /// Sent after a vacancy search so the listening view models reload their vacancy list data.
        /// </summary>
        public RequestNavigateToVacanciesListPageMessage(object sender) : base(sender)
        {
        }
    }
}
