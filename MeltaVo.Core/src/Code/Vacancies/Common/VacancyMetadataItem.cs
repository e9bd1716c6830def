/*
 * Metadata entry of a vacancy whose Icon name follows its Type: setting Type calls SetIcon, which
 * maps each known type to an icon name.
 */
using MileFen.Core.Common.Models;

namespace MeltaVo.Core.Code.Vacancies.Common
{
    public class VacancyMetadataItem
    {
        private VacancyMetadataItemType _type;

        public VacancyMetadataItemType Type
        {
            get
            {
                return _type;
            }

            set
            {
                _type = value;
                // Keeps Icon in step with Type; an Icon assigned afterwards replaces the mapped
                // name until Type is set again.
                SetIcon();
            }
        }
        public string Description { get; set; }
        public string Icon { get; set; }

        public void SetIcon()
        {
            // Types without a case leave Icon unchanged; the Salary name comes from a three-way
            // OpcoOverrideString converted to string.
            switch (Type)
            {
                case VacancyMetadataItemType.Company: Icon = "basic_location"; break;
                case VacancyMetadataItemType.Contract: Icon = "basic_briefcase"; break;
                case VacancyMetadataItemType.Education: Icon = "basic_education"; break;
                case VacancyMetadataItemType.Location: Icon = "basic_marker"; break;
                case VacancyMetadataItemType.Salary: Icon = new OpcoOverrideString("basic_salary", "currency_euro", "basic_salary"); break;
                case VacancyMetadataItemType.Time: Icon = "basic_clock"; break;
            }
        }
    }
}
