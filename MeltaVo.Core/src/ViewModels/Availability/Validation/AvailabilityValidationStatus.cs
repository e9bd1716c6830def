namespace MeltaVo.Core.ViewModels.Availability.Validation
{
    public enum AvailabilityValidationStatus
    {
        /// <summary>
        /// Valid is zero, so an unset status reads as Valid.
        /// </summary>
        Valid,
        NoStartDateTime,
        NoEndDateTime,
        AvailabilityNotSelected,
        NoReasonSelected,
        PastStartDate,
        EndDateBeforeStartDate,
        NoteMaxCharaters
    }
}
