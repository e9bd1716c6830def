namespace MeltaVo.Core.Model.Timesheet.Lines
{
    /// <summary>
    /// Template object for a memo line
    /// </summary>
    public class MemoLine
    {
        /// <summary>
        /// Memo text with a max of 100 chars
        /// </summary>
        public string Memo { get; set; }
    }
}
