/*
 * Hands out sequential integers starting at 0, with a lock so concurrent callers never read the
 * same counter value.
 */
namespace MeltaVo.Core.Helpers
{
    public static class UniqueIdCounter
    {
        static int counter = 0;
        static object _idLock = new object();

        public static int GetUniqueId()
        {
            lock (_idLock)
            {
                int id = counter;
                counter++;
                return id;
            }
        }
    }
}
