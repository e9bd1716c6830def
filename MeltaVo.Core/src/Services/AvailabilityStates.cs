/*
 * Lists availability states; their Display Descriptions group several states under one shared
 * category string.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Services
{
    public enum AvailabilityStates
    {
        /// <summary>
        /// All three Base_ members share the description asagreed, so one description maps back to
        /// several members, not one.
        /// </summary>
        [Display(Description = "asagreed")]
        Base_Available,

        [Display(Description = "asagreed")]
        Base_NotAvailable,

        [Display(Description = "asagreed")]
        Base_Unknown,

        [Display(Description = "requestedapproved")]
        Available,

        [Display(Description = "requestedapproved")]
        NotAvailable,

        [Display(Description = "requestednotapproved")]
        NotAvailableRequested,

        [Display(Description = "scheduled")]
        Planned,

        [Display(Description = "scheduled")]
        Planned_Event,

        [Display(Description = "requestedapproved")]
        Unknown,

        [Display(Description = "illnessknown")]
        Sick,

        [Display(Description = "illnessestimated")]
        Still_Sick,

        /// <summary>
        /// The only description here that is not written in lower case.
        /// </summary>
        [Display(Description = "Afgebeld")]
        BeenCalled,
    }
}
