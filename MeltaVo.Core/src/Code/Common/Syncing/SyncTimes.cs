namespace MeltaVo.Core.Code.Common.Syncing
{
    /// <summary>
    /// Sync intervals shared by the syncable services.
    /// </summary>
    public static class SyncTimes
    {
        public const int SecondsIn24Hours = 24 * 60 * 60;
    }
}
