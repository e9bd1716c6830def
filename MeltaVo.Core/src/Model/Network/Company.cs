/*
 * Describes one network company with counts of current and past workers. The two text properties
 * add a localized label to each count, using the ITextService that the constructor resolves, so
 * that service must be registered before a Company is created.
 */
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Model.Network
{
    public class Company
	{
		private readonly ITextService _textService;
		public Company()
		{
			_textService = DependencyUtils.Resolve<ITextService>();
		}

        public string CompanyIdentifier { get; set; }
        public string Name { get; set; }
        public long CurrentWorking { get; set; }
        public long WorkingHasBeenWorking { get; set; }
        public bool Active { get; set; }
        public bool HeadOffice { get; set; }
		public string CurrentWorkingText
		{
			get
			{
				// Example: CurrentWorking 12 gives "12 " followed by the localized label.
				return CurrentWorking.ToString() + " " + _textService.Get("network.map.company.currenworking");
			}
		}
		public string WorkingHasBeenWorkingText
		{
			get
			{
				return WorkingHasBeenWorking.ToString() + " " + _textService.Get("network.map.company.hasworking");
			}
		}
	}
}
