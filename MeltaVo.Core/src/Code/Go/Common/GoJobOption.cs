using MvvmCross.ViewModels;
using Newtonsoft.Json;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Go.Common
{
    /// <summary>
    /// A GoJobOption code description
    /// </summary>
    public class GoJobOption : GoSelectValue
    {
        /// <summary>
        /// Resolved once per option at construction. Every label property below reads from it, so
        /// the container must be ready before options are created.
        /// </summary>
        private readonly ITextService _textService;

        /// <summary>
        /// The backing field lets the setter raise a change notification, so the error text can
        /// appear or disappear in the view when validation runs.
        /// </summary>
        private bool _motivationTooShort;

        /// <summary>
        /// Is the option available?
        /// </summary>
        public bool IsAvailable { get; set; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:MeltaVo.Core.Code.Go.Common.GoJobOption" /> class.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="description">The description.</param>
        /// <param name="subtitle">The subtitle.</param>
        public GoJobOption(string code, string description, string subtitle) :
            base(code, description, subtitle) 
        
        {
            _textService = DependencyUtils.Resolve<ITextService>();
        }

        /// <summary>
        /// Gets or sets the name of the selected experience.
        /// </summary>
        /// <value>The name of the selected experience.</value>
        public string SelectedExperienceCode { get; set; }

        /// <summary>
        /// Gets or sets the motivation.
        /// </summary>
        /// <value>The motivation.</value>
        public string Motivation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is a valid motivation.
        /// </summary>
        /// <value><c>true</c> if this instance is valid motivation; otherwise, <c>false</c>.</value>
        public bool MotivationTooShort
        {
            get => _motivationTooShort;
            // The notification is raised on every assignment, even when the value is the same as
            // before.
            set
            {
                _motivationTooShort = value;
                // The string name has to match the property name exactly, or bindings will not see
                // the change.
                RaisePropertyChanged("MotivationTooShort");
            }
        }

        /// <summary>
        /// Gets the motivation invalid error text.
        /// </summary>
        [JsonIgnore]
        public string MotivationTooShortErrorText =>
            _textService.Format(
                Core.Messages.Messages.go_registration_profileEnrichment_group_input_error_invalid_label,
                TextType.Label
            );

        /// <summary>
        /// Gets the motivation requirements hint text.
        /// </summary>
        [JsonIgnore]
        public string MotivationRequirementsHintText =>
            _textService.Format(
                Core.Messages.Messages.go_registration_profileEnrichment_group_input_helper_label,
                TextType.Label
            );

        /// <summary>
        /// Gets the title description.
        /// </summary>
        /// <value>The title description.</value>
        [JsonIgnore]
        public string TitleDescription =>
            _textService.Format(
                Core.Messages.Messages.go_registration_profileEnrichment_group_title,
                TextType.Title,
                Description
            );

        /// <summary>
        /// Gets the experience hint text label.
        /// </summary>
        [JsonIgnore]
        public string ExperienceHintText =>
            _textService.Format(
                Core.Messages.Messages.go_registration_profileEnrichment_group_dropdown_placeholder_label,
                TextType.Label
            );

        /// <summary>
        /// Gets the motivation label text.
        /// </summary>
        /// <value>The motivation label text.</value>
        [JsonIgnore]
        public string MotivationLabelText =>
            _textService.Format(
                Core.Messages.Messages.go_registration_profileEnrichment_group_dropdown_label,
                TextType.Label
            );

        /// <summary>
        /// Gets the motivation hint text label.
        /// </summary>
        [JsonIgnore]
        public string MotivationHintText =>
            _textService.Format(
                Core.Messages.Messages.go_registration_profileEnrichment_group_input_placeholder_label,
                TextType.Label
            );
    }
}
