/*
 * Lays out a small title above an optional custom container that the caller supplies, and forwards
 * content-state changes to a command. Title and TextTintColor read and write the title field
 * directly, so ConstructComponent must have run first. Replacing CustomContentContainer swaps the
 * child view: the old one is removed, and the new one is taken from any earlier parent and
 * appended after the title. Animate stores the new state and runs ContentStateChangedCommand only
 * when the state really changes; the percentage overload passes straight through.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.Containers;
using MileFen.Core.Definitions.Molecules.HeaderContents;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Styles.HeaderContents;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.HeaderContents
{
    /// <summary>
    /// Header content with a title and a custom content container that the screen fills; the
    /// content state changes are reported through ContentStateChangedCommand.
    /// </summary>
    public class ExpandingContentHeaderContent : Container, IExpandingContentHeaderContent
    {
        private TitleSTextField _titleTextField;
        private IContainer _customContentContainer;

        public ExpandingContentHeaderContent(Context context) : base(context) { }
        protected ExpandingContentHeaderContent(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public ExpandingContentHeaderContent(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public string Title { get => _titleTextField.Text; set => _titleTextField.Text = value; }
        public Color TextTintColor { get => _titleTextField.TextTintColor; set => _titleTextField.TextTintColor = value; }
        /// <summary>
        /// Both colours are only stored in this class; the header content styles give their
        /// starting values.
        /// </summary>
        public Color DividerBackgroundColor { get; set; } = HeaderContentStyles.ExpandingContentHeaderStyle.DividerColor;
        public Color ImageButtonTintColor { get; set; } = HeaderContentStyles.ExpandingContentHeaderStyle.ImageTintIdle;

        public IContainer CustomContentContainer
        {
            get => _customContentContainer;
            set
            {
                // Non-View values, null included, are only stored, so setting null just removes
                // the old view.
                if (_customContentContainer is View oldView) RemoveView(oldView);
                _customContentContainer = value;
                if (value is View newView)
                {
                    // Android refuses to add a view that still has a parent, so the view is
                    // detached from its old parent first.
                    if (newView.Parent is ViewGroup parent) parent.RemoveView(newView);
                    AddView(newView);
                }
            }
        }

        public IMvxCommand<HeaderContentState> ContentStateChangedCommand { get; set; }

        public HeaderContentState ContentState { get; private set; }

        public void Animate(HeaderContentState newState)
        {
            // Repeating the current state returns early, so the command sees each change only
            // once.
            if (ContentState == newState) return;
            ContentState = newState;
            ContentStateChangedCommand?.Execute(newState);
        }

        public void Animate(HeaderContentState newState, int percentage) => Animate(newState);

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            Spacing = HeaderContentStyles.ExpandingContentHeaderStyle.Spacing;
            _titleTextField = new TitleSTextField(Context) { TextTintColor = HeaderContentStyles.ExpandingContentHeaderStyle.TextColor };
            AddView(_titleTextField);
        }
    }
}
