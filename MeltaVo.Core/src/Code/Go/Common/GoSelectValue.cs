using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Go.Common
{
    /// <summary>
    /// A selectable value with a code and description.
    /// </summary>
    public class GoSelectValue : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:MeltaVo.Core.Code.Go.Common.GoSelectValue" /> class.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="description">The description.</param>
        /// <param name="subtitle">The subtitle.</param>
        public GoSelectValue(string code, string description, string subtitle)
        {
            // Code, Description and Subtitle can be set only here, while Selected stays writable
            // for the view. Selected raises no change notification, so bindings do not see updates
            // made in code.
            Code = code;
            Description = description;
            Subtitle = subtitle;
        }
    
        /// <summary>
		/// Gets the code.
		/// </summary>
		/// <value>The code.</value>
		public string Code { get; private set; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this value is selected.
        /// </summary>
        /// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
        public bool Selected { get; set; }

        /// <summary>
        /// Gets the subtitle of this option.
        /// </summary>
        public string Subtitle { get; private set; }
    }
}
