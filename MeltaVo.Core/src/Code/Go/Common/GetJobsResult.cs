using System.Collections.Generic;

namespace MeltaVo.Core.Code.Go.Common
{
    /// <summary>
    /// Results for a jobs retrieval.
    /// </summary>
    public class GetJobsResult : BaseStatusResult
    {
        #region Public Properties

        /// <summary>
        /// The jobs the user has registered to
        /// </summary>
        public List<GoJob> GoJobs { get; set; }

        #endregion
    }
}
