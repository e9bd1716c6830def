/*
 * Lets a type expose a read-only feedback text field through one shared contract.
 */
using MileFen.Core.Definitions.Atoms.FeedbackTextFields;

namespace MileFen.Core.Definitions.Includes
{
	public interface IIncludeFeedbackTextField
	{
		IFeedbackTextField FeedbackTextField { get; }
	}
}
