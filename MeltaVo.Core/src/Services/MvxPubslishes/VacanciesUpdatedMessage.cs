/*
 * MvvmCross messenger message carrying a VacancySearch. SearchRequest has a public setter, so any
 * holder of the message can replace it.
 */
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Model.Vacancies;

namespace MeltaVo.Core.Services.MvxPubslishes
{
    public class VacanciesUpdatedMessage : MvxMessage
    {
        public VacanciesUpdatedMessage(object sender, VacancySearch searchRequest)
            : base(sender)
        {
            SearchRequest = searchRequest;
        }

        public VacancySearch SearchRequest { get; set; }
    }
}
