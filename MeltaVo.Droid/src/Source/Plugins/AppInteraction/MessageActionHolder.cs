using System;
using System.Threading.Tasks;

namespace MeltaVo.Droid.Source.Plugins.AppInteraction
{
    /// <summary>
    /// Holds the callbacks for the action box (and the message box) currently shown, shared between
    /// AppInteraction, which sets them, and the receivers, which run them. Only one set exists at a
    /// time.
    /// </summary>
    public sealed class MessageActionHolder
    {
        private MessageActionHolder()
        {
        }

        public static MessageActionHolder Instance { get { return InstanceHolder.instance; } }

        public Func<Task> PositiveAction { get; set; }
        public Func<Task> NegativeAction { get; set; }
        /// <summary>
        /// An internal action that is not shown to the user AND not exposed to the service API
        /// For example, when a user clicks the overlay to dismiss the message and the service wants to know.
        /// </summary>
        public Func<Task> IgnoreAction { get; set; }

        /// <summary>
        /// An internal action that is not shown to the user AND not exposed to the service API.
        /// </summary>
        public Action NotificationAction { get; set; }

        /// <summary>
        /// Run once the message box it was set with has been closed.
        /// </summary>
        public Action MessageClosedAction { get; set; }

        /// <summary>
        /// The static constructor keeps the field from being set up before the holder is first
        /// used.
        /// </summary>
        private class InstanceHolder
        {
            static InstanceHolder() { }
            internal static readonly MessageActionHolder instance = new MessageActionHolder();
        }
    }
}
