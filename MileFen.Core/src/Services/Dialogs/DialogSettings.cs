using MileFen.Core.Definitions.Molecules.Dialogs;

namespace MileFen.Core.Services.Dialogs
{
    /// <summary>
    /// The specific details/content for a dialog can be specified via these settings. The class would then be used to configure a <see cref="IDialog"/>
    /// </summary>
    public class DialogSettings
    {
        /// <summary>
        /// A string that represent title text
        /// </summary>
        public string TitleText { get; set; }

        /// <summary>
        /// A string that represent body text
        /// </summary>
        public string BodyText { get; set; }

        /// <summary>
        /// A string that represent positive button text
        /// </summary>
        public string PositiveButtonText { get; set; }

        /// <summary>
        /// A string that represent negative button text
        /// </summary>
        public string NegativeButtonText { get; set; }

        /// <summary>
        /// A string that represent neutral button text
        /// </summary>
        public string NeutralButtonText { get; set; }

        /// <summary>
        /// A boolean that indicates if the dialog contains a list item
        /// </summary>
        public bool HasListItem { get; set; }

        /// <summary>
        /// A string that represent text for list item
        /// </summary>
        public string ListItemText { get; set; }

        /// <summary>
        /// A string that represent left image for list item
        /// </summary>
        public string LeftImageResourceListItem { get; set; }

        /// <summary>
        /// A string that represent right image for list item
        /// </summary>
        public string RightImageResourceListItem { get; set; }

        /// <summary>
        /// A boolean that indicates if the dialog contains a check box
        /// </summary>
        public bool HasCheckBox { get; set; }

        /// <summary>
        /// A string that represent text for check box
        /// </summary>
        public string CheckBoxText { get; set; }

        /// <summary>
        /// A string that represent a key to determine if the dialog should not show up again
        /// </summary>
        public string DontAskAgainKey { get; set; }
    }
}
