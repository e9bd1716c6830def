/*
 * Collapsible panel: IsExpanded is settable and ExpansionChanged reports changes. It has separate
 * collapsed and expanded title fields, a left image with its own tint, a right image with idle and
 * active tints, and a divider with side padding.
 */
using System;
using System.Drawing;
using MileFen.Core.Definitions.Atoms.Dividers;
using MileFen.Core.Definitions.Atoms.ImageViews;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.Containers;

namespace MileFen.Core.Definitions.Molecules.ExpansionPanel
{
    public interface IExpansionPanel
    {
        /// <summary>
        /// Plain EventHandler with no payload, so handlers read IsExpanded to learn the new value.
        /// </summary>
        event EventHandler ExpansionChanged;

        bool IsExpanded { get; set; }

        IImageView LeftImageView { get; }
        /// <summary>
        /// Only the left image has a settable resource name here. The right image is reached only
        /// through its view and its two tints.
        /// </summary>
        IImageView RightImageView { get; }
        IDivider Divider { get; }

        ITextField CollapsedTitleTextField { get; }
        ITextField ExpandedTitleTextField { get; }
        string ExpandedTitleText { get; set; }
        string CollapsedTitleText { get; set; }
        string LeftImageResource { get; set; }

        Color TextTintColor { get; set; }
        Color LeftImageTintColor { get; set; }
        Color RightImageTintColorIdle { get; set; }
        Color RightImageTintColorActive { get; set; }

        Color DividerColor { get; set; }
        float DividerPaddingLeft { get; set; }
        float DividerPaddingRight { get; set; }

        bool IsInvertedExpansionPanel { get; set; }

        /// <summary>
        /// This container is used to hold all elements which shall appear when
        /// the IExpansionPanel is in its expanded state
        /// </summary>
        IContainer ContentContainer { get; set; }
    }
}
