namespace MeltaVo.Core.Code.Go.Common
{
    /// <summary>
    /// Results for a single job retrieval.
    /// </summary>
    public class GetJobResult : BaseStatusResult
    {
        #region Public Properties

        /// <summary>
        /// The job to apply to
        /// </summary>
        public GoJob GoJob { get; set; }

        #endregion
    }
}
