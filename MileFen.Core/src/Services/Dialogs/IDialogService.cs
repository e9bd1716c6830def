/*
 * Declares dialogs with one, two or three buttons, each taking its settings and async button
 * callbacks, plus a call that hides any dialogs on screen.
 */
using System;
using System.Threading.Tasks;

namespace MileFen.Core.Services.Dialogs
{
    public interface IDialogService
    {
        Task ShowSingleButtonDialog(DialogSettings dialogSettings, Func<bool, Task> buttonPositiveClickedAction, Func<Task> closeAction = null);

        /// <summary>
        /// Only the two-button dialog can swap its button order, and reverseButtonOrder defaults to
        /// false.
        /// </summary>
        Task ShowDoubleButtonDialog(DialogSettings dialogSettings, Func<bool, Task> buttonPositiveClickedAction, Func<bool, Task> buttonNegativeClickedAction, Func<Task> closeAction = null, bool reverseButtonOrder = false);

        Task ShowTripleButtonDialog(DialogSettings dialogSettings, Func<bool, Task> buttonPositiveClickedAction, Func<bool, Task> buttonNegativeClickedAction, Func<Task> buttonNeutralClickedAction, Func<Task> closeAction = null);

        Task HideVisibleDialogs();
    }
}
