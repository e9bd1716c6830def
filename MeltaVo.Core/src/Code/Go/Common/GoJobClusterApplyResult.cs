using System.Collections.Generic;

namespace MeltaVo.Core.Code.Go.Common
{
    /// <summary>
    ///   A job cluster apply result
    /// </summary>
    public class GoJobClusterApplyResult
    {
        /// <summary>
        ///   Gets or sets the result type
        /// </summary>
        /// <value>
        ///   The result type
        /// </value>
        public GoJobClusterApplyResultType ResultType { get; set; }
        
        /// <summary>
        ///   Gets or sets the job errors
        /// </summary>
        /// <value>
        ///   The job errors
        /// </value>
        public List<JobClusterError> JobErrors { get; set; }
    }
}
