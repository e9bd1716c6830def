/*
 * Pairs a validation status with an error title and message, and Valid is true only for the Valid
 * status.
 */
namespace MeltaVo.Core.ViewModels.Availability.Validation
{
    public class AvailabilityValidationResult
    {
        public AvailabilityValidationStatus Status;
        
        public AvailabilityValidationResult(AvailabilityValidationStatus status, string title, string message)
        {
            Status = status;
            ValidationErrorTitle = title;
            ValidationErrorMessage = message;
        }

        public string ValidationErrorTitle { get; set; }
        public string ValidationErrorMessage { get; set; }
        /// <summary>
        /// Valid is computed from the public Status field on each read, so assigning Status changes
        /// it.
        /// </summary>
        public bool Valid => Status == AvailabilityValidationStatus.Valid;
    }
}
