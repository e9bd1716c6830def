/*
 * Enumerates Google Analytics product actions, with None at 0 as the default.
 */
namespace MeltaVo.Core.Model.GoogleAnalytics;

public enum GAProductActionType
{
    None,
    Click,
    Detail,
    Add,
    Checkout,
    Purchase,
}
