namespace MeltaVo.Core.Code.Go.Common
{
    /// <summary>
    /// Job Cluster Error
    /// </summary>
    public class JobClusterError
    {
        /// <summary>
        /// Gets or sets the request number.
        /// </summary>
        /// <value>
        /// The request number.
        /// </value>
        public string RequestNumber { get; set; }

        /// <summary>
        /// Gets or sets the type of the error.
        /// </summary>
        /// <value>
        /// The type of the error.
        /// </value>
        public JobClusterErrorType ErrorType { get; set; }
    }
}
