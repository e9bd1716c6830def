using System.Drawing;
using MvvmCross.Commands;

namespace MileFen.Core.Definitions.Molecules.ListView
{
    /// <summary>
    /// Represents a swipe action to be shown in the <see cref="T:MileFen.Core.Definitions.Molecules.ListView.ILanvevexCardListItem" /> when it's
    /// swiped in the direction validated in <see cref="T:MileFen.Core.Definitions.Molecules.ListView.SwipeDirection" />.
    /// </summary>
    public class SwipeAction
    {
        /// <summary>
        /// Gets or sets the color of the background for the action item.
        /// </summary>
        public Color BackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the image.
        /// </summary>
        public Color ImageTintColor { get; set; }
        
        /// <summary>
        /// Gets or sets the color of the text.
        /// </summary>
        public Color TextTintColor { get; set; }
        
        /// <summary>
        /// Gets or sets the image resource for the swipe action item.
        /// </summary>
        public string ImageResource { get; set; }

        /// <summary>
        /// Gets or sets the text resource for the swipe action item.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the command to be executed when the action is performed.
        /// </summary>
        public IMvxAsyncCommand<ISelectableItem> SwipeCommand { get; set; }
        
        /// <summary>
        /// ShouldOvershoot property, a value that shows if the item should overshoot or not.
        /// </summary>
        public bool ShouldOvershoot { get; set; }
        
        /// <summary>
        /// IsOverThreshold property, a value that shows if the item is swiped over the threshold.
        /// </summary>
        public bool IsOverThreshold { get; set; }
        
    }
}
