/*
 * Stored navigation argument: a serialized value under a unique string key.
 */
using SQLite;

namespace MeltaVo.Core.Model.NavigationInfo
{
    public class NavigationArgument
    {
        [PrimaryKey]
        public string Key { get; set; }
        public string SerializedValue { get; set; }
    }
}
