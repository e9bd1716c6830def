/*
 * Holds one job application and turns its optional applied-on date into localized display text.
 * The constructor resolves ITextService and stores the date, and the formatted getters combine
 * localized labels from that service with the date. Only data members reach JSON: the private date
 * is included through JsonProperty, while every computed display property is marked JsonIgnore and
 * is rebuilt on each read.
 */
using System;
using System.Drawing;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using MileFen.Core.Extensions;
using MileFen.Core.Resources.ColorSets;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Vacancies.Common
{
    public class JobApplication
    {
        /// <summary>
        /// Day without a leading zero, unlike the "dd" pattern that VacancyItem uses.
        /// </summary>
        private const string DateFormat = "d MMMM yyyy";
        private readonly ITextService _textService;

        /// <summary>
        /// Private but serialized, so a stored application keeps its date; null means no date is
        /// known.
        /// </summary>
        [JsonProperty] private DateTime? _appliedOn;

        public string Title { get; set; }
        public string Motivation { get; set; }
        public VacancyItem VacancyItem { get; set; }


        public JobApplication(DateTime? appliedOn)
        {
            _textService = DependencyUtils.Resolve<ITextService>();
            _appliedOn = appliedOn;
        }

        [JsonIgnore]
        public string FormattedAppliedOn
        {
            get
            {
                if (!_appliedOn.HasValue)
                {
                    return string.Empty;
                }

                // Localized label, one space, then the date; a missing date gives an empty string
                // rather than a bare label.
                return _textService.Format(Messages.Messages.vacancies_myapplications_appliedon_label, TextType.Label) + " " + _appliedOn.Value.Convert(DateFormat);
            }
        }

        [JsonIgnore]
        public string FormattedAppliedOnDate
        {
            get
            {
                if (!_appliedOn.HasValue)
                {
                    return string.Empty;
                }

                return _appliedOn.Value.Convert(DateFormat);
            }
        }

        [JsonIgnore]
        public string NoDetailsText
        {
            get
            {
                return _textService.Format(Messages.Messages.vacancies_myapplications_nodetails_label, TextType.Label);
            }
        }

        [JsonIgnore]
        public string ViewMotivationText
        {
            get
            {
                return _textService.Format(Messages.Messages.vacancies_myapplications_viewmotivation_action, TextType.Action);
            }
        }

        [JsonIgnore]
        public Color TextColor => ColorSets.BrandColor;

        [JsonIgnore]
        public Color ImageTintColor => ColorSets.SubtleBodyText;
    }
}
