namespace MeltaVo.Core.Utils
{
    public static class DateUtils
    {
        /// <summary>
        /// Widens a period to whole days: the start to 00:00 of its day, the end to the last moment
        /// (23:59:59) of its day.
        /// </summary>
        public static void AdjustToHoleDay(ref DateTime startDateTime, ref DateTime endDateTime)
        {
            startDateTime = startDateTime.Date;
            endDateTime = endDateTime.Date.AddDays(1).AddSeconds(-1);
        }
    }
}
