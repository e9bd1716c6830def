/*
 * Which Go job list applies: the job overview or own jobs.
 */
namespace MeltaVo.Core.Code.Go
{
    public enum GoJobType
    {
        JobOverview,
        MyJobs
    }
}
