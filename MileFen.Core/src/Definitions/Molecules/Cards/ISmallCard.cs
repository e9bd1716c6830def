/*
 * Compact card that exposes its image view, title and subtitle text fields and image toggle button
 * read-only. Their text, the background image and the two idle toggle images are set as plain
 * strings.
 */
using MileFen.Core.Definitions.Atoms.ImageViews;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Definitions.Molecules.ToggleButtons;

namespace MileFen.Core.Definitions.Molecules.Cards
{
    public interface ISmallCard : ICard
    {
        IImageView ImageView { get; }

        ITextField TitleTextField { get; }
        ITextField SubtitleTextField { get; }

        IImageToggleButton ImageToggleButton { get; }

        string ImageResourceUncheckedIdle { get; set; }
        string ImageResourceCheckedIdle { get; set; }
        string BackgroundImageResource { get; set; }
        string TitleText { get; set; }
        string SubtitleText { get; set; }
    }
}
