/*
 * View-model item for one selectable job slot in a cluster. It turns the slot's dates, selection
 * and error text into a display state, colors, a title and a feedback style. Setting ErrorText or
 * IsSelected, or calling UpdateStatusTitle, runs UpdateClusterState. That method picks a
 * ClusterJobState by priority: error text first, then the closing-soon text, then plain. A change
 * of state repaints through UpdateColor and refreshes the title, and UpdateFeedbackState follows
 * every recalculation. The closing-soon text is computed only in UpdateStatusTitle, so it reflects
 * the clock at the last call.
 */
using System;
using System.Drawing;
using System.Globalization;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using MileFen.Core.Extensions;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Resources.Styles.TextFields;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Go.Common
{
    public class GoClusterJob : MvxNotifyPropertyChanged
    {

        #region Private Members

        /// <summary>
        /// Closing-soon window in whole days: a publication end less than three days away, after
        /// truncation, gets a status title.
        /// </summary>
        private const int MaxDays = 3;

        /// <summary>
        /// 24-hour hours and minutes, so a slot from 9:00 to 13:30 shows as "09:00 - 13:30".
        /// </summary>
        private const string timeFormat = "HH:mm";

        /// <summary>
        /// Starts as Error while the field initializers below hold the Default-state colors. Colors
        /// change only once a different state is assigned.
        /// </summary>
        private ClusterJobState _clusterJobState = ClusterJobState.Error;

        /// <summary>
        /// Closing-soon label set by UpdateStatusTitle; null or empty means there is no warning.
        /// </summary>
        private string _statusTitleText;

        private string _errorTitleText;

        private bool _isEnabled = true;

        private readonly ITextService _textService;

        private readonly ILanguageService _languageService;

        private string _errorText;

        private bool _isSelected;

        private string _title;

        private Color _titleTextColor = TextFieldStyles.BodySTextFieldStyle.TextColor;

        private Color _checkBoxColor = new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey30, Color.Empty);

        [JsonIgnore]
        private Color _borderColor = new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey30, Color.Empty);

        [JsonIgnore]
        private Color _backgroundColor = new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIWhite, Color.Empty);

        [JsonIgnore]
        private FeedbackTextFieldState _feedbackState = new FeedbackTextFieldState();

        #endregion

        #region Public Properties

        private string _textStrikethrough;

        public string RequestNumber { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public DateTime PublicationEndDate { get; set; }

        public GoJobTypeCluster GoJobTypeCluster { get; set; }

        public ClusterJobState ClusterJobState
        {
            get => _clusterJobState;
            set
            {
                // Repaints and retitles only on an actual change, so assigning the current state
                // does nothing.
                if (_clusterJobState != value)
                {
                    _clusterJobState = value;
                    UpdateColor();
                    UpdateTitleText();
                }
            }
        }

        public string ErrorText
        {
            get => _errorText;
            // After a change, recomputes the state and then the title. The explicit title update
            // is needed because the state may stay the same, for example Error, while the text
            // differs.
            set => SetProperty(ref _errorText, value, () => { UpdateClusterState(); UpdateTitleText(); });
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            // Selection affects only the state, because the title never depends on IsSelected.
            set => SetProperty(ref _isSelected, value, UpdateClusterState);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public Color TitleTextColor
        {
            get => _titleTextColor;
            set => SetProperty(ref _titleTextColor, value);
        }

        public Color CheckBoxColor
        {
            get => _checkBoxColor;
            set => SetProperty(ref _checkBoxColor, value);
        }

        [JsonIgnore]
        public string ImageResourceChecked => "checkbox_selected";

        [JsonIgnore]
        public string ImageResourceUnchecked => "checkbox_idle";

        /// <summary>
        /// Computed on each read from StartDate and EndDate. It is also used as the strikethrough
        /// text for disabled slots.
        /// </summary>
        [JsonIgnore]
        public string FormattedTime => StartDate.Convert(timeFormat) + " - " + EndDate.Convert(timeFormat);

        public Color BorderColor
        {
            get => _borderColor;
            set => SetProperty(ref _borderColor, value);
        }

        public Color BackgroundColor
        {
            get => _backgroundColor;
            set => SetProperty(ref _backgroundColor, value);
        }

        public FeedbackTextFieldState FeedbackState
        {
            get => _feedbackState;
            set => SetProperty(ref _feedbackState, value);
        }

        public string TextStrikethrough
        {
            get => _textStrikethrough;
            set => SetProperty(ref _textStrikethrough, value);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Resolves both services through DependencyUtils at construction, so they must be
        /// registered before any instance is created.
        /// </summary>
        public GoClusterJob()
        {
            _textService = DependencyUtils.Resolve<ITextService>();
            _languageService = DependencyUtils.Resolve<ILanguageService>();
        }
        #endregion

        /// <summary>
        /// Example: a PublicationEndDate 2.5 days away gives TotalDays 2.5, which is inside the
        /// window; the floor is 2, so the plural days label is used with 2. At 1.2 days the
        /// single-day label is used. At 0.25 days the hours label shows "06:00". At 3.1 days, or
        /// for a past date, the text is cleared.
        /// </summary>
        public void UpdateStatusTitle()
        {
            TimeSpan difference = PublicationEndDate - DateTime.Now;

            // The (int) cast truncates, so anything under three full days qualifies; the first
            // check excludes negative differences.
            if (difference.TotalDays >= 0 && (int)difference.TotalDays < MaxDays)
            {
                double numberOfDays = Math.Floor(difference.TotalDays);

                if (numberOfDays > 1)
                {
                    _statusTitleText = _textService.Format(Core.Messages.Messages.go_jobDetail_jobPicker_jobEntry_closingSoon_Days_label, TextType.Label, numberOfDays);
                }
                else if (numberOfDays == 1)
                {
                    _statusTitleText = _textService.Format(Core.Messages.Messages.go_jobDetail_jobPicker_jobEntry_closingSoon_Day_label, TextType.Label);
                }
                else
                {
                    // Below one day the TimeSpan's hh field equals the full remaining hours; it is
                    // formatted with the culture of the current language code.
                    _statusTitleText = _textService.Format(Core.Messages.Messages.go_jobDetail_jobPicker_jobEntry_closingSoon_Hours_label, TextType.Label, difference.ToString(@"hh\:mm", new CultureInfo(_languageService.CurrentLanguageCode())));
                }
            }
            else
            {
                _statusTitleText = string.Empty;
            }

            // The explicit title refresh is needed because UpdateClusterState retitles only when
            // the state changes, for example when the day count changes while the state stays
            // Warning.
            UpdateClusterState();
            UpdateTitleText();
        }

        /// <summary>
        /// Priority: ErrorText wins over the closing-soon text, which wins over the plain state. In
        /// each branch, IsSelected picks the selected variant.
        /// </summary>
        private void UpdateClusterState()
        {
            if (!string.IsNullOrEmpty(ErrorText))
            {
                // A selected slot with an error shows as Error with no strikethrough. An
                // unselected one becomes Disabled, with its time struck through and IsEnabled
                // false. The Disabled branch is the only place in this class that changes
                // IsEnabled or sets a non-empty TextStrikethrough.
                if (IsSelected)
                {
                    ClusterJobState = ClusterJobState.Error;
                    TextStrikethrough = string.Empty;
                }
                else
                {
                    ClusterJobState = ClusterJobState.Disabled;
                    TextStrikethrough = FormattedTime;
                    IsEnabled = false;
                }
            }
            else if (!string.IsNullOrEmpty(_statusTitleText))
            {
                ClusterJobState = IsSelected ? ClusterJobState.SelectedWarning : ClusterJobState.Warning;
            }
            else
            {
                ClusterJobState = IsSelected ? ClusterJobState.Selected : ClusterJobState.Default;
            }

            // Runs every time, even when the state assignment above changed nothing.
            UpdateFeedbackState();
        }

        /// <summary>
        /// Disabled and Error share the negative palette. In the two warning states, background and
        /// border show the warning while the checkbox color follows selection.
        /// </summary>
        private void UpdateColor()
        {
            switch (ClusterJobState)
            {
                case ClusterJobState.Default:
                    BackgroundColor = new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIWhite, Color.Empty);
                    BorderColor = new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey30, Color.Empty);
                    CheckBoxColor = new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey30, Color.Empty);
                    break;

                case ClusterJobState.Disabled:
                case ClusterJobState.Error:
                    BackgroundColor = new OpcoOverrideColor(SolneriaColors.UINegative5, RalrenorColors.UINegative10, Color.Empty);
                    BorderColor = new OpcoOverrideColor(SolneriaColors.UINegative, RalrenorColors.UINegative, Color.Empty);
                    CheckBoxColor = new OpcoOverrideColor(SolneriaColors.UINegative, RalrenorColors.UINegative, Color.Empty);
                    break;

                case ClusterJobState.Selected:
                    BackgroundColor = new OpcoOverrideColor(SolneriaColors.UIPrimaryTint7, RalrenorColors.UIInformation10, Color.Empty);
                    BorderColor = new OpcoOverrideColor(SolneriaColors.BrandPrimary, RalrenorColors.UIInformation, Color.Empty);
                    CheckBoxColor = new OpcoOverrideColor(SolneriaColors.BrandPrimary, RalrenorColors.UIInformation, Color.Empty);
                    break;

                case ClusterJobState.Warning:
                    BackgroundColor = new OpcoOverrideColor(SolneriaColors.UIWarning10, RalrenorColors.UIWarning10, Color.Empty);
                    BorderColor = new OpcoOverrideColor(SolneriaColors.UIWarning, RalrenorColors.UIWarning, Color.Empty);
                    CheckBoxColor = new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey30, Color.Empty);
                    break;

                case ClusterJobState.SelectedWarning:
                    BackgroundColor = new OpcoOverrideColor(SolneriaColors.UIWarning10, RalrenorColors.UIWarning10, Color.Empty);
                    BorderColor = new OpcoOverrideColor(SolneriaColors.UIWarning, RalrenorColors.UIWarning, Color.Empty);
                    CheckBoxColor = new OpcoOverrideColor(SolneriaColors.BrandPrimary, RalrenorColors.UIInformation, Color.Empty);
                    break;
            }
        }

        /// <summary>
        /// Collapses the five states into two feedback styles: Error and Disabled use the error
        /// style, and all other states use the default style.
        /// </summary>
        private void UpdateFeedbackState()
        {
            switch (ClusterJobState)
            {
                case ClusterJobState.Default:
                case ClusterJobState.Selected:
                case ClusterJobState.Warning:
                case ClusterJobState.SelectedWarning:
                    FeedbackState = FeedbackTextFieldState.Default;
                    break;
                case ClusterJobState.Error:
                case ClusterJobState.Disabled:
                    FeedbackState = FeedbackTextFieldState.Error;
                    break;
            }
        }

        /// <summary>
        /// Uses the same priority as UpdateClusterState. Error text is shown in the negative color;
        /// otherwise the closing-soon text, or an empty title, is shown in the body text color.
        /// </summary>
        private void UpdateTitleText()
        {
            if (!string.IsNullOrEmpty(ErrorText))
            {
                Title = ErrorText;
                TitleTextColor = new OpcoOverrideColor(SolneriaColors.UINegative, RalrenorColors.UINegative, Color.Empty);
            }
            else if (!string.IsNullOrEmpty(_statusTitleText))
            {
                Title = _statusTitleText;
                TitleTextColor = TextFieldStyles.BodySTextFieldStyle.TextColor;
            }
            else
            {
                Title = string.Empty;
                TitleTextColor = TextFieldStyles.BodySTextFieldStyle.TextColor;
            }
        }
    }
}
