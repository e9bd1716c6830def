/*
 * Two flags, IsInfo and IsExpanded, set once by the constructor and read-only afterwards.
 */
namespace MeltaVo.Core.ViewModels.TimeSheet
{
	public class ShowMoreInfoParameters
	{
		public ShowMoreInfoParameters(bool isInfo, bool isExpanded)
		{
			IsInfo = isInfo;
			IsExpanded = isExpanded;
		}

		public bool IsInfo { get; private set; }

		public bool IsExpanded { get; private set; }
	}
}
