/*
 * Pincode field states: idle, filled or active; Idle is zero.
 */
namespace MileFen.Core.Enums;

public enum PincodeFieldState
{
    Idle,
    Filled,
    Active
}
