 using MeltaVo.Core.Code.Vacancies.Common;
using System.Collections.Generic;

namespace MeltaVo.Core.Model.Vacancies
{
    /// <summary>
    /// This class contains the response from applying on a vacancy.
    /// (/Applicant/rest/vacancies/{vacancycode}/apply)
    /// </summary>
    public class VacancyCanApply
    {        
        /// <summary>
        /// Decides which of the properties below matter, for example Email only for email-only
        /// applying.
        /// </summary>
        public CanApplyResultType CanApplyResult { get; set; }

        /// <summary>
        /// Needed when you can apply using email only.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Needed when you can apply using phonenumber only.
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Possibility that the last applications are returned.
        /// </summary>
        public List<JobApplication> PreviousMotivations { get; set; }

    }
}
