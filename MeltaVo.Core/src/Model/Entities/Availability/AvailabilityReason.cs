namespace MeltaVo.Core.Model.Entities.Availability;

/// <summary>
/// Object for holding reason text/index for list
/// </summary>
public class AvailabilityReason
{
    /// <summary>
    /// Index of the unavailability reason
    /// </summary>
    public int UnavailabilityReasonIndex { get; set; }

    /// <summary>
    /// Unavailability text
    /// </summary>
    public string UnavailabilityReasonText { get; set; }

    /// <summary>
    /// Lets list controls show the reason text directly; returns null when no text is set.
    /// </summary>
    public override string? ToString()
    {
        return UnavailabilityReasonText;
    }
}
