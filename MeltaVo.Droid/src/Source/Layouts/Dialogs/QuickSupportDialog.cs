/*
 * Builds a pop-up in code with a close label, a title and a list of reply buttons. The layout is
 * made once in the constructor, and each Show(title, buttons) call swaps in new reply buttons, so
 * the same dialog can be shown again with other options. Both the X and the back key go through
 * Close, which dismisses the dialog and then notifies listeners.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using MeltaVo.Core.Model.Support;

namespace MeltaVo.Droid.Source.Layouts.Dialogs
{
    /// <summary>
    /// Quick support pop-up: a title and one button per reply option. A reply button runs its
    /// click command; its X and the back key close it and raise CloseDialogRequested.
    /// </summary>
    public class QuickSupportDialog : Dialog
    {
        private readonly LinearLayout _content;
        private readonly TextView _titleView;
        private readonly LinearLayout _buttonsLayout;

        public event EventHandler CloseDialogRequested;

        public QuickSupportDialog(Context context) : base(context)
        {
            _content = new LinearLayout(context) { Orientation = Orientation.Vertical };
            _titleView = new TextView(context);
            _buttonsLayout = new LinearLayout(context) { Orientation = Orientation.Vertical };
            var closeButton = new TextView(context) { Text = "X" };
            closeButton.Click += (sender, e) => Close();
            _content.AddView(closeButton);
            _content.AddView(_titleView);
            _content.AddView(_buttonsLayout);
            SetContentView(_content);
        }

        /// <summary>
        /// Overridden so that the back key also raises CloseDialogRequested, instead of only the
        /// base dismiss.
        /// </summary>
        public override void OnBackPressed()
        {
            Close();
        }

        private void Close()
        {
            Dismiss();
            CloseDialogRequested?.Invoke(this, EventArgs.Empty);
        }

        public void Show(string title, List<SupportUserReplyButton> buttons)
        {
            _titleView.Text = title;
            // Clears the buttons of the previous Show so that options do not pile up across calls.
            _buttonsLayout.RemoveAllViews();
            // A null list shows the title with no reply buttons.
            foreach (var replyButton in buttons ?? new List<SupportUserReplyButton>())
            {
                var buttonView = new TextView(Context) { Text = replyButton.ActionText };
                // A tap runs the button's command with the button itself as parameter. This
                // handler does not dismiss the dialog.
                buttonView.Click += async (sender, e) =>
                {
                    if (replyButton.ClickCommand != null)
                        await replyButton.ClickCommand.ExecuteAsync(replyButton);
                };
                _buttonsLayout.AddView(buttonView);
            }
            Show();
        }
    }
}
