/*
 * Pairs a code with a description, and ToString returns the description, so ToString-based list
 * rendering shows the description text.
 */
namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.EditorViews.Adapters.Spinners
{
	public class SimpleSpinnerOption
	{
		public SimpleSpinnerOption(string code, string description)
		{
			Code = code;
			Description = description;
		}

		public string Code { get; private set; }
		public string Description { get; private set; }

		public override string ToString()
		{
			return Description;
		}
	}
}
