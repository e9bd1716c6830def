namespace MeltaVo.Core.Model.Timesheet.Templates
{
	/// <summary>
	/// Implementation of <see cref="LineTemplate"/> that describes a Memo line template
	/// </summary>
	public class MemoLineTemplate : LineTemplate
	{
		/// <summary>
		/// Memo templates carry only the description and no day entries.
		/// </summary>
		public override LineTemplateType GetTemplateType() => LineTemplateType.Memo;
	}
}
