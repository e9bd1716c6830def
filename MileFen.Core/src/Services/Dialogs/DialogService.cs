using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MileFen.Core.Definitions.Molecules.Dialogs;
using MileFen.Core.Definitions.Molecules.Selectors;
using MileFen.Core.Repositories.DontAskAgain;
using MileFen.Core.Resources.Styles.Dialogs;
using MileFen.Core.Services.NativeViewCreation;
using MileFen.Core.Utils;

namespace MileFen.Core.Services.Dialogs
{
    /// <summary>
    /// A class that is responsible for the management of Dialogs with different content.
    /// This class is preferable and recommended to use for to show and hide dialogs (instead of directly calling the Cores such us ShowSingleButtonDialog from the ViewModels)
    /// This class fix multiple navigation issues on Android.
    /// </summary>
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Collection for all visible dialogs. They could be more than one.
        /// </summary>
        private List<IDialog> _visibleDialogs = new List<IDialog>();

        /// <summary>
        /// The current visible dialog. It would always be the last dialog that was shown.
        /// </summary>
        private IDialog _currentVisibleDialog;
        /// <summary>
        /// Boolean for if a dialog is currently in the process of being hidden.
        /// </summary>
        private bool _isCurrentlyHidingDialog;

        private string _currentDontAskAgainKey = string.Empty;
        private Func<bool, Task> _buttonPositiveClickedActionCurrentDialog;
        private Func<bool, Task> _buttonNegativeClickedActionCurrentDialog;
        private Func<Task> _buttonNeutralClickedActionCurrentDialog;
        private Func<Task> _closeActionCurrentDialog;

        /// <summary>
        /// Method to show a single button dialog
        /// </summary>
        /// <param name="dialogSettings">The settings to specify dialog content</param>
        /// <param name="buttonPositiveClickedAction">The action to execute when the single button is clicked</param>
        /// <param name="closeAction">The action to execute when the single button is clicked OR by clicking the Close Icon</param>
        /// <returns>Task</returns>
        public async Task ShowSingleButtonDialog(DialogSettings dialogSettings, Func<bool, Task> buttonPositiveClickedAction, Func<Task> closeAction = null)
        {
            if (dialogSettings == null)
            {
                return;
            }

            await ThreadHelper.InvokeOnMainThreadAsync(async () =>
            {
                // The view is created before the hiding check so that a null creation service and
                // a dialog closing within the last 350 ms both end the call silently, without
                // showing anything or running any callback.
                var newDialog = DependencyUtils.Resolve<INativeViewCreationService>()?.CreateSingleButtonDialog();

                if (newDialog == null || _isCurrentlyHidingDialog)
                {
                    return;
                }

                // Callbacks and key from the previous dialog are cleared first; the handlers read
                // these shared fields, so a stale callback would otherwise fire for this dialog.
                _currentDontAskAgainKey = string.Empty;
                _buttonPositiveClickedActionCurrentDialog = null;
                _buttonNegativeClickedActionCurrentDialog = null;
                _closeActionCurrentDialog = null;

                var dontAskAgain = false;

                // The stored flag is only consulted when a checkbox is shown and a key is given;
                // with an empty key the dialog always shows.
                if (dialogSettings.HasCheckBox == true && string.IsNullOrEmpty(dialogSettings.DontAskAgainKey) == false)
                {
                    _currentDontAskAgainKey = dialogSettings.DontAskAgainKey;
                    var repository = DependencyUtils.Resolve<IDontAskAgainRepository>();
                    if (repository != null)
                    {
                        dontAskAgain = await repository.GetDontAskAgainForKey(_currentDontAskAgainKey);
                    }
                }

                // When the user chose not to be asked again, the dialog is skipped and the
                // positive action runs at once with true, as if the box were ticked and positive
                // pressed.
                if (dontAskAgain == true)
                {
                    if (buttonPositiveClickedAction != null)
                    {
                        await buttonPositiveClickedAction(true);
                    }
                }
                else
                {
                    newDialog.TextFieldTitle.Text = dialogSettings.TitleText;
                    newDialog.TextFieldBody.Text = dialogSettings.BodyText;
                    newDialog.ButtonPositive.Text = dialogSettings.PositiveButtonText;
                    _buttonPositiveClickedActionCurrentDialog = buttonPositiveClickedAction;
                    _closeActionCurrentDialog = closeAction;

                    newDialog.HasListItem = dialogSettings.HasListItem;
                    if (dialogSettings.HasListItem == true)
                    {
                        newDialog.ListItem.Text = dialogSettings.ListItemText;
                        if (string.IsNullOrEmpty(dialogSettings.LeftImageResourceListItem) == false)
                        {
                            newDialog.ListItem.LeftImageResource = dialogSettings.LeftImageResourceListItem;
                        }

                        if (string.IsNullOrEmpty(dialogSettings.RightImageResourceListItem) == false)
                        {
                            newDialog.ListItem.RightImageResource = dialogSettings.RightImageResourceListItem;
                        }
                    }

                    newDialog.HasCheckBox = dialogSettings.HasCheckBox;
                    if (dialogSettings.HasCheckBox == true && newDialog.Selector is ISelectorWithText selectorWithText)
                    {
                        selectorWithText.TitleTextField.Text = dialogSettings.CheckBoxText;
                    }

                    // The dialog is recorded as current only after Show completes, so the fade
                    // below keeps this one and removes every earlier one.
                    await newDialog.Show();
                    _currentVisibleDialog = newDialog;
                    _visibleDialogs.Add(newDialog);

                    // Handlers are attached after Show, so a click during the show animation is
                    // not routed to the stored callbacks.
                    newDialog.ButtonPositiveClickedAction = HandleDialogPositiveAction;
                    newDialog.ButtonCloseClickedAction = HandleDialogCloseAction;

                    await FadeAwayPreviousVisibleDialogs();
                }
            });
        }

        /// <summary>
        /// Method to show a double button dialog
        /// </summary>
        /// <param name="dialogSettings">The settings to specify dialog content</param>
        /// <param name="buttonPositiveClickedAction">The action to execute when the positive button is clicked</param>
        /// <param name="buttonNegativeClickedAction">The action to execute when the negative button is clicked</param>
        /// <param name="closeAction">The action to execute when the single button is clicked OR by clicking the Close Icon</param>
        /// <param name="reverseButtonOrder">If true, the default positionining of the buttons is changed. The right button should be the positive and the left button should be the negative.</param>
        /// <returns>Task</returns>
        public async Task ShowDoubleButtonDialog(DialogSettings dialogSettings, Func<bool, Task> buttonPositiveClickedAction, Func<bool, Task> buttonNegativeClickedAction, Func<Task> closeAction = null, bool reverseButtonOrder = false)
        {
            if (dialogSettings == null)
            {
                return;
            }

            await ThreadHelper.InvokeOnMainThreadAsync(async () =>
            {
                var newDialog = DependencyUtils.Resolve<INativeViewCreationService>()?.CreateDoubleButtonDialog();

                if (newDialog == null || _isCurrentlyHidingDialog)
                {
                    return;
                }

                // Unlike the single-button path, the neutral callback is not cleared here; a stale
                // one is never wired to this dialog, since no neutral handler is attached.
                _currentDontAskAgainKey = string.Empty;
                _buttonPositiveClickedActionCurrentDialog = null;
                _buttonNegativeClickedActionCurrentDialog = null;
                _closeActionCurrentDialog = null;

                var dontAskAgain = false;

                if (dialogSettings.HasCheckBox == true && string.IsNullOrEmpty(dialogSettings.DontAskAgainKey) == false)
                {
                    _currentDontAskAgainKey = dialogSettings.DontAskAgainKey;
                    var repository = DependencyUtils.Resolve<IDontAskAgainRepository>();
                    if (repository != null)
                    {
                        dontAskAgain = await repository.GetDontAskAgainForKey(_currentDontAskAgainKey);
                    }
                }

                if (dontAskAgain == true)
                {
                    if (buttonPositiveClickedAction != null)
                    {
                        await buttonPositiveClickedAction(true);
                    }
                }
                else
                {
                    newDialog.TextFieldTitle.Text = dialogSettings.TitleText;
                    newDialog.TextFieldBody.Text = dialogSettings.BodyText;
                    newDialog.ButtonPositive.Text = dialogSettings.PositiveButtonText;
                    newDialog.ButtonNegative.Text = dialogSettings.NegativeButtonText;
                    _buttonPositiveClickedActionCurrentDialog = buttonPositiveClickedAction;
                    _buttonNegativeClickedActionCurrentDialog = buttonNegativeClickedAction;
                    _closeActionCurrentDialog = closeAction;

                    newDialog.ReverseButtonOrder = reverseButtonOrder;

                    newDialog.HasListItem = dialogSettings.HasListItem;
                    if (dialogSettings.HasListItem == true)
                    {
                        newDialog.ListItem.Text = dialogSettings.ListItemText;
                        if (string.IsNullOrEmpty(dialogSettings.LeftImageResourceListItem) == false)
                        {
                            newDialog.ListItem.LeftImageResource = dialogSettings.LeftImageResourceListItem;
                        }

                        if (string.IsNullOrEmpty(dialogSettings.RightImageResourceListItem) == false)
                        {
                            newDialog.ListItem.RightImageResource = dialogSettings.RightImageResourceListItem;
                        }
                    }

                    newDialog.HasCheckBox = dialogSettings.HasCheckBox;
                    if (dialogSettings.HasCheckBox == true && newDialog.Selector is ISelectorWithText selectorWithText)
                    {
                        selectorWithText.TitleTextField.Text = dialogSettings.CheckBoxText;
                    }

                    await newDialog.Show();
                    _currentVisibleDialog = newDialog;
                    _visibleDialogs.Add(newDialog);

                    newDialog.ButtonPositiveClickedAction = HandleDialogPositiveAction;
                    newDialog.ButtonNegativeClickedAction = HandleDialogNegativeAction;
                    newDialog.ButtonCloseClickedAction = HandleDialogCloseAction;

                    await FadeAwayPreviousVisibleDialogs();
                }
            });
        }

        /// <summary>
        /// Method to show a triple button dialog
        /// </summary>
        /// <param name="dialogSettings">The settings to specify dialog content</param>
        /// <param name="buttonPositiveClickedAction">The action to execute when the positive button is clicked</param>
        /// <param name="buttonNegativeClickedAction">The action to execute when the negative button is clicked</param>
        /// <param name="buttonNeutralClickedAction">The action to execute when the neutral button is clicked</param>
        /// <param name="closeAction">The action to execute when the single button is clicked OR by clicking the Close Icon</param>
        /// <returns>Task</returns>
        public async Task ShowTripleButtonDialog(DialogSettings dialogSettings, Func<bool, Task> buttonPositiveClickedAction, Func<bool, Task> buttonNegativeClickedAction, Func<Task> buttonNeutralClickedAction, Func<Task> closeAction = null)
        {
            if (dialogSettings == null)
            {
                return;
            }
            
            await ThreadHelper.InvokeOnMainThreadAsync(async () =>
            {
                var newDialog = DependencyUtils.Resolve<INativeViewCreationService>()?.CreateTripleButtonDialog();

                if (newDialog == null || _isCurrentlyHidingDialog)
                {
                    return;
                }

                // This path does not reset the key, so a triple dialog without a checkbox keeps
                // the key of the previous dialog and the positive handler may store it if the
                // toggle is checked.
                _buttonPositiveClickedActionCurrentDialog = null;
                _buttonNegativeClickedActionCurrentDialog = null;
                _buttonNeutralClickedActionCurrentDialog = null;
                _closeActionCurrentDialog = null;

                var dontAskAgain = false;

                if (dialogSettings.HasCheckBox == true && string.IsNullOrEmpty(dialogSettings.DontAskAgainKey) == false)
                {
                    _currentDontAskAgainKey = dialogSettings.DontAskAgainKey;
                    var repository = DependencyUtils.Resolve<IDontAskAgainRepository>();
                    if (repository != null)
                    {
                        dontAskAgain = await repository.GetDontAskAgainForKey(_currentDontAskAgainKey);
                    }
                }

                if (dontAskAgain == true)
                {
                    if (buttonPositiveClickedAction != null)
                    {
                        await buttonPositiveClickedAction(true);
                    }
                }
                else
                {
                    newDialog.TextFieldTitle.Text = dialogSettings.TitleText;
                    newDialog.TextFieldBody.Text = dialogSettings.BodyText;
                    newDialog.ButtonPositive.Text = dialogSettings.PositiveButtonText;
                    newDialog.ButtonNegative.Text = dialogSettings.NegativeButtonText;
                    newDialog.ButtonNeutral.Text = dialogSettings.NeutralButtonText;
                    _buttonPositiveClickedActionCurrentDialog = buttonPositiveClickedAction;
                    _buttonNegativeClickedActionCurrentDialog = buttonNegativeClickedAction;
                    _buttonNeutralClickedActionCurrentDialog = buttonNeutralClickedAction;
                    _closeActionCurrentDialog = closeAction;

                    newDialog.HasListItem = dialogSettings.HasListItem;
                    if (dialogSettings.HasListItem == true)
                    {
                        newDialog.ListItem.Text = dialogSettings.ListItemText;
                        if (string.IsNullOrEmpty(dialogSettings.LeftImageResourceListItem) == false)
                        {
                            newDialog.ListItem.LeftImageResource = dialogSettings.LeftImageResourceListItem;
                        }

                        if (string.IsNullOrEmpty(dialogSettings.RightImageResourceListItem) == false)
                        {
                            newDialog.ListItem.RightImageResource = dialogSettings.RightImageResourceListItem;
                        }
                    }

                    newDialog.HasCheckBox = dialogSettings.HasCheckBox;
                    if (dialogSettings.HasCheckBox == true && newDialog.Selector is ISelectorWithText selectorWithText)
                    {
                        selectorWithText.TitleTextField.Text = dialogSettings.CheckBoxText;
                    }

                    await newDialog.Show();
                    _currentVisibleDialog = newDialog;
                    _visibleDialogs.Add(newDialog);

                    newDialog.ButtonPositiveClickedAction = HandleDialogPositiveAction;
                    newDialog.ButtonNegativeClickedAction = HandleDialogNegativeAction;
                    newDialog.ButtonNeutralClickedAction = HandleDialogNeutralAction;
                    newDialog.ButtonCloseClickedAction = HandleDialogCloseAction;

                    await FadeAwayPreviousVisibleDialogs();
                }
            });
        }

        /// <summary>
        /// Method to hide all visible dialogs.
        /// </summary>
        /// <returns>Task</returns>
        public async Task HideVisibleDialogs()
        {
            // Empty list or no current dialog means nothing to hide; the current reference itself
            // is left set after hiding.
            if (_visibleDialogs == null ||
                _visibleDialogs?.Count == 0 ||
                _currentVisibleDialog == null)
            {
                return;
            }

            await ThreadHelper.InvokeOnMainThreadAsync(async () =>
            {
                // Iterating backwards lets items be removed from the list inside the loop without
                // skipping entries. FadeAway is not awaited, so all dialogs start fading together.
                for (var i = _visibleDialogs.Count - 1; i >= 0; i--)
                {
                    var visibleDialog = _visibleDialogs[i];
                    visibleDialog.FadeAway();
                    _visibleDialogs.Remove(visibleDialog);
                }
            });
        }

        /// <summary>
        /// Method for removing all previous dialogs that was visible. Only the current dialog is kept visible.
        /// This should fix the problem that might have occurred on Android where a lot of dialogs was stacked on top of each other.
        /// </summary>
        /// <returns>Task</returns>
        private async Task FadeAwayPreviousVisibleDialogs()
        {
            // The 350 ms wait lets the new dialog finish appearing before the older ones fade, so
            // the screen never goes empty between them.
            await Task.Delay(DialogStyles.DialogDuration.MillisecondsForAnimation);

            if (_visibleDialogs == null ||
                _visibleDialogs?.Count == 0 ||
                _currentVisibleDialog == null)
            {
                return;
            }

            await ThreadHelper.InvokeOnMainThreadAsync(async () =>
            {
                var dialogsToRemove = new List<IDialog>();
                // Removal is collected and done after the loop because removing while indexing
                // forward would skip the next dialog.
                for (var i = 0; i < _visibleDialogs.Count; i++)
                {
                    var visibleDialog = _visibleDialogs[i];
                    if (visibleDialog != _currentVisibleDialog)
                    {
                        await visibleDialog.FadeAway();
                        dialogsToRemove.Add(visibleDialog);
                    }
                }

                foreach (var dialog in dialogsToRemove)
                {
                    _visibleDialogs.Remove(dialog);
                }
            });
        }
        
        private async Task HandleDialogPositiveAction(bool isChecked)
        {
            var dontAskAgainKey = _currentDontAskAgainKey;
            var clickedDialog = _currentVisibleDialog;
            if (_buttonPositiveClickedActionCurrentDialog != null)
            {
                await _buttonPositiveClickedActionCurrentDialog(isChecked);
            }

            // The key is stored only after the caller's action finishes, and only when the toggle
            // on the dialog that was clicked is checked; the isChecked argument is not used for
            // this decision.
            if (string.IsNullOrEmpty(dontAskAgainKey) == false && clickedDialog.Selector.ImageToggleButton.IsChecked)
            {
                var repository = DependencyUtils.Resolve<IDontAskAgainRepository>();
                if (repository != null)
                {
                    await repository.SetDontAskAgainForKey(dontAskAgainKey);
                }
            }
        }

        private async Task HandleDialogNegativeAction(bool isChecked)
        {
            if (_buttonNegativeClickedActionCurrentDialog != null)
            {
                await _buttonNegativeClickedActionCurrentDialog(isChecked);
            }

            // For 350 ms after a negative, neutral or close click, new show requests return
            // without showing, so a dialog opened from the callback during the close animation is
            // dropped.
            _isCurrentlyHidingDialog = true;
            await Task.Delay(DialogStyles.DialogDuration.MillisecondsForAnimation);
            _isCurrentlyHidingDialog = false;
        }

        private async Task HandleDialogNeutralAction()
        {
            if (_buttonNeutralClickedActionCurrentDialog != null)
            {
                await _buttonNeutralClickedActionCurrentDialog();
            }

            _isCurrentlyHidingDialog = true;
            await Task.Delay(DialogStyles.DialogDuration.MillisecondsForAnimation);
            _isCurrentlyHidingDialog = false;
        }

        private async Task HandleDialogCloseAction()
        {
            if (_closeActionCurrentDialog != null)
            {
                await _closeActionCurrentDialog();
            }

            _isCurrentlyHidingDialog = true;
            await Task.Delay(DialogStyles.DialogDuration.MillisecondsForAnimation);
            _isCurrentlyHidingDialog = false;
        }
    }
}
