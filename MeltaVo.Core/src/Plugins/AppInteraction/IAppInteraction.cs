/*
 * Declares the user-facing feedback the platform layer provides: short and long text pops, plain
 * or timed messages with close callbacks, action boxes with a positive and optional negative
 * option, and notification alerts.
 */
using System;
using System.Threading.Tasks;

namespace MeltaVo.Core.Plugins.AppInteraction
{
    public interface IAppInteraction
    {
        void PopTextShort(string text, bool keepMessage = false);

        void PopTextLong(string text, bool keepMessage = false);

        void ShowMessageWithDuration(string message, bool closable, int duration, Action onClosed);

        void ShowMessageWithDuration(string title, string message, bool closable, int duration, Action onClosed);

        void ShowMessage(string title, string message, Action onClosed = null);

        /// <summary>
        /// This overload takes no title and requires onIgnoreAction, unlike the titled overloads
        /// where it defaults to null.
        /// </summary>
        void ShowActionBox(string message, MessageOption positiveAction, Func<Task> onIgnoreAction);

        void ShowActionBox(string title, string message, MessageOption positiveAction, Func<Task> onIgnoreAction = null);

        void ShowActionBox(string title, string message, MessageOption positiveAction, MessageOption negativeAction, Func<Task> onIgnoreAction = null);

        void ShowNotificationAlert(string iconName, string title, string message, Action action);
    }
}
