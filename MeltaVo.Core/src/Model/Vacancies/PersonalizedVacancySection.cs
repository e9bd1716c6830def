 /*
  * Bindable group of vacancy items for a personalized section, with a label, a loading flag and a
  * "view all" action. The constructor resolves ITextService through DependencyUtils, so that
  * service has to be registered before any section is created.
  */
 using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Vacancies.Common;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
using MvvmCross.ViewModels;
using System;

namespace MeltaVo.Core.Model.Vacancies
{
    public class PersonalizedVacancySection : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Items is created once and never replaced, so bound views can keep their subscription to
        /// this same collection.
        /// </summary>
        public MvxObservableCollection<VacancyItem> Items { get; } = new MvxObservableCollection<VacancyItem>();
        private PersonalizedVacancyType _personalizedVacancyType;

        private readonly ITextService _textService;

        public PersonalizedVacancySection()
        {
            _textService = DependencyUtils.Resolve<ITextService>();
        }

        public PersonalizedVacancyType PersonalizedVacancyType
        {
            get => _personalizedVacancyType;
            set
            {
                _personalizedVacancyType = value;
                RaisePropertyChanged(() => PersonalizedVacancyType);
                // ViewMoreVacanciesButtonVisible is computed from this type, so its change is
                // raised here as well, or the button state would go stale.
                RaisePropertyChanged(() => ViewMoreVacanciesButtonVisible);
            }
        }

        /// <summary>
        /// Unlike Label and IsLoading, this setter raises no change notification.
        /// </summary>
        public bool HasMore { get; set; }

        private string _label;

        public string Label
        {
            get => _label;
            set
            {
                _label = value;
                RaisePropertyChanged(() => Label);
            }
        }

        private bool _isLoading;

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        /// <summary>
        /// Only Saved sections show the view-all button.
        /// </summary>
        public bool ViewMoreVacanciesButtonVisible => PersonalizedVacancyType == PersonalizedVacancyType.Saved;

        /// <summary>
        /// The text is formatted again on each read.
        /// </summary>
        public string ViewMoreVacanciesText => _textService.Format(MeltaVo.Core.Messages.Messages.personalizedvacancyresult_button_viewall_action, TextType.Action);
    }
}
