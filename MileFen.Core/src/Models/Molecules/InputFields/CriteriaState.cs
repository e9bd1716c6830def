namespace MileFen.Core.Models.Molecules.InputFields;

/// <summary>
/// Idle is the default value and comes before validation.
/// </summary>
public enum CriteriaState
{
    Idle,
    Valid,
    Error,
    // Names used by callers for the values above
    Neutral = Idle,
    Confirmed = Valid
}
