using System;

namespace MeltaVo.Droid.Source.Controls.ProgressDots
{
	/// <summary>
	/// Event arguments class telling which dot was cliked.
	/// </summary>
    public class DotClickedEventArgs: EventArgs
    {
		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="DotClickedEventArgs"/> class.
		/// </summary>
		/// <param name="clickedDotIndex">Clicked dot index.</param>
        public DotClickedEventArgs(int clickedDotIndex)
        {
            // The index is captured once at construction and cannot be changed afterwards, so
            // handlers all see the same value.
            ClickedIndex = clickedDotIndex;
        }

		#endregion

		#region Properties

		/// <summary>
		/// Gets the clicked index.
		/// </summary>
		/// <value>The clicked index.</value>
        public int ClickedIndex { get; private set; }

		#endregion
    }
}
