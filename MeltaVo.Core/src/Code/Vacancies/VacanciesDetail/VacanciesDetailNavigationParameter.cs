/*
 * Plain mutable property bag of three strings, a boolean flag and a Type, with no logic; callers
 * fill it and receivers read it.
 */
using System;

namespace MeltaVo.Core.Code.Vacancies.VacanciesDetail;

public class VacanciesDetailNavigationParameter
{
    public string NavigationInfo { get; set; }

    public string JobApplicationJson { get; set; }

    public bool ShouldLoadVacancy { get; set; }

    public string SourceListName { get; set; }

    public Type ViewModelTypeToOpenOnPageClose { get; set; }
}
