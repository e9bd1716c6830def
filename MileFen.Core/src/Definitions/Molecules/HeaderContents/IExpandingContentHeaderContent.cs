using System.Drawing;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using MileFen.Core.Definitions.Atoms.ImageViews;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.Containers;

namespace MileFen.Core.Definitions.Molecules.HeaderContents
{
    /// <summary>
    /// Header content with a title, a divider, an image button and a custom content container.
    /// </summary>
    public interface IExpandingContentHeaderContent : IHeaderContent
    {
        /// <summary>
        /// Gets or sets the left TextField title text
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Gets or sets the left TextField title TintColor
        /// </summary>
        Color TextTintColor { get; set; }

        /// <summary>
        /// Gets or sets the Divider BackgroundColor
        /// </summary>
        Color DividerBackgroundColor { get; set; }

        Color ImageButtonTintColor { get; set; }

        /// <summary>
        /// This container is used to hold all elements which shall appear when the ContentState
        /// is in state HeaderContentState.Expanded or HeaderContentState.FullExpanded.
        /// Use this container to add your custom content.
        /// </summary>
        IContainer CustomContentContainer { get; set; }

        /// <summary>
        /// A plain IMvxCommand taking a HeaderContentState, not an async command like most commands
        /// here.
        /// </summary>
        IMvxCommand<HeaderContentState> ContentStateChangedCommand { get; set; }
    }
}
