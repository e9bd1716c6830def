using System.Drawing;
using MvvmCross.Commands;

namespace MileFen.Core.Definitions.Molecules.ListView
{
    /// <summary>
    /// Represents an actionable item to be used when an acceptable item is displayed in the <see
    /// cref="T:LanvevexCardListView"/>. E.g.: an example of this action in Mail app is when the arrow is shown to let users
    /// respond to someone without opening the email. This can be used to trigger actions when other conditions are met
    /// like: email card item is not in edit mode.
    /// </summary>
    public class SelectableAction
	{
		/// <summary>
		/// Gets or sets the background color for the action item.
		/// </summary>
		/// <value>The background color for the action item.</value>
		public Color BackgroundColor { get; set; }

		/// <summary>
		/// Gets or sets the image color for the action item.
		/// </summary>
		/// <value>The image color for the action item.</value>
		public Color ImageTintColor { get; set; }

		/// <summary>
		/// Gets or sets the command to be executed when selecting this action.
		/// </summary>
		public IMvxAsyncCommand SelectCommand { get; set; }

		/// <summary>
		/// Gets or sets the image resource for the action item.
		/// </summary>
		/// <value>The image resource for the action item.</value>
		public string ImageResource { get; set; }
	}
}
