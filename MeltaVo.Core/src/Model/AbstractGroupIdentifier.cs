/*
 * Base type holding a string key that is set once at construction and can only be created through
 * subclasses.
 */
namespace MeltaVo.Core.Model
{
    public class AbstractGroupIdentifier
    {
        protected AbstractGroupIdentifier(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }
}
