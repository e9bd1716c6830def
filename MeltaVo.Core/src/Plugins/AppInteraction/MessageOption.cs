/*
 * Describes one choice offered with a message: a title and an optional asynchronous action, both
 * fixed when the option is built.
 */
using System.Threading.Tasks;

namespace MeltaVo.Core.Plugins.AppInteraction
{
    public class MessageOption
    {
        /// <summary>
        /// Action defaults to null, so callers must check it before awaiting it.
        /// </summary>
        public MessageOption(string title, System.Func<Task> action = null)
        {
            Title = title;
            Action = action;
        }

        public string Title { get; private set; }

        public System.Func<Task> Action { get; private set; }

    }
}
