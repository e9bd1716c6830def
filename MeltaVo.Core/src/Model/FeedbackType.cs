/*
 * Two feedback categories: feedback or suggestion, and issue.
 */
namespace MeltaVo.Core.Model
{
    public enum FeedbackType
    {
        FeedbackOrSuggestion,
        Issue
    }
}
