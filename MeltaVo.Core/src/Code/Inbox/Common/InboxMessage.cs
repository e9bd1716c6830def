/*
 * Holds one inbox entry as a bindable view model whose setters raise change notifications and
 * update the display state that depends on them. Setting IsRead sets the badge and the title
 * color, and setting IsSelected calls UpdateBackgroundColor to swap the page background. DateText
 * is worked out from CreationDate on every read. InboxMessageInfoEventArgs carries a message to
 * event handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Definitions.Molecules.ListView;
using MileFen.Core.Extensions;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Inbox.Common
{
    public class InboxMessage : MvxNotifyPropertyChanged, ISelectableItem
    {
        private const string DateFormatShortToday = "HH:mm";
        private const string DateFormatShortPast = "d MMM";
        /// <summary>
        /// Built once in the constructor and used only for formatting DateText.
        /// </summary>
        private readonly CultureInfo cultureInfo;

        /// <summary>
        /// Get-only and created empty, so it is never null; callers fill it with entries.
        /// </summary>
        public Dictionary<string, string> Parameters { get; } = new Dictionary<string, string>();

        public InboxMessage()
        {
            cultureInfo = DateTimeExtensions.CreateCultureInfo();
        }

        /// <summary>Type of the action which need to be performed on the message body</summary>
        public InboxMessageActionType ActionType { get; set; }

        /// <summary>InboxMessage Id</summary>
        public string MessageId { get; set; }

        private string _title;
        /// <summary>Subject of the message</summary>
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private string _body;
        public string Body
        {
            get { return _body; }
            set
            {
                // Raises a notification on every assignment, even when the value is unchanged,
                // unlike the SetProperty-based properties.
                _body = value;
                RaisePropertyChanged(() => Body);
            }
        }

        private bool _isRead;
        public bool IsRead
        {
            get => _isRead;
            set
            {
                SetProperty(ref _isRead, value);
                // These run on every assignment, even when the value is unchanged. A read message
                // gets the subtle text color in all three override slots and no badge; an unread
                // one gets BodyText and a badge.
                IsBadgeVisible = !value;
                TitleColor = (value) ? new OpcoOverrideColor(ColorSets.SubtleBodyText, ColorSets.SubtleBodyText, ColorSets.SubtleBodyText) : ColorSets.BodyText;
            }
        }

        /// <summary> Determines if the message has been processed by the user and should appear in the inbox</summary>
        public bool IsAuditable { get; set; }

        private bool _isBadgeVisible;
        /// <summary>Only the unread messages has a badge.</summary>
        public bool IsBadgeVisible
        {
            get => _isBadgeVisible;
            set => SetProperty(ref _isBadgeVisible, value);
        }

        private bool _isSelected;
        /// <summary>Determine wheter or not the message is selected.</summary>
        public bool IsSelected
        {
            get => _isSelected;
            // MvvmCross runs the callback only when the value actually changes, so reselecting an
            // item does not rebuild its background.
            set => SetProperty(ref _isSelected, value, UpdateBackgroundColor);
        }

        /// <summary>
        /// Starts with the same color as the unselected branch of UpdateBackgroundColor.
        /// </summary>
        private Color _pageBackgroundColor = new OpcoOverrideColor(ColorSets.Background, RalrenorColors.UIWhite, PrinoraColors.UIWhite);
        /// <summary>Determines the background color of the page.</summary>
        public Color PageBackgroundColor
        {
            get => _pageBackgroundColor;
            set => SetProperty(ref _pageBackgroundColor, value);
        }

        /// <summary>
        /// Keeps the command out of Json.NET serialization.
        /// </summary>
        [JsonIgnore]
        public IMvxAsyncCommand NavigateAction { get; set; }

        public string NavigateText { get; set; }

        public DateTime CreationDate { get; set; }

        public InboxMessageType MessageType { get; set; }

        public InboxMessageGroupType InboxMessageGroupType { get; set; }

        private string _dateText;
        public string DateText
        {
            // The getter ignores _dateText and rebuilds the text on each read. A date on today's
            // local date uses the HH:mm pattern, so 14:05 today gives "14:05". Any other day uses
            // "d MMM" with the stored culture.
            get => CreationDate.Convert((DateTime.Today == CreationDate.Date) ? DateFormatShortToday : DateFormatShortPast, cultureInfo);
            set => SetProperty(ref _dateText, value);
        }

        /// <summary>
        /// Stays at the default Color until IsRead is first assigned.
        /// </summary>
        private Color _titleColor;
        public Color TitleColor
        {
            get => _titleColor;
            set => SetProperty(ref _titleColor, value);
        }

        public Color BodyColor => ColorSets.SubtleBodyText;

        public Color DateColor => ColorSets.BodyText;

        public void SetCreationDate(long creationDate)
        {
            // Takes a Unix time value and turns it into a DateTime with
            // DateTimeExtensions.FromUnixTime.
            CreationDate = DateTimeExtensions.FromUnixTime(creationDate);
        }

        public void SetCreationDate(DateTime dateTime)
        {
            CreationDate = dateTime;
        }

        /// <summary>
        /// A selected item gets a highlight color in each override slot; deselecting restores the
        /// initial field color.
        /// </summary>
        private void UpdateBackgroundColor() => PageBackgroundColor = (IsSelected)
            ? new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIInformation10, PrinoraColors.BrandPrimary4Shade10.Transparent(10))
            : new OpcoOverrideColor(ColorSets.Background, RalrenorColors.UIWhite, PrinoraColors.UIWhite);
    }

    public class InboxMessageInfoEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the message so handlers can read it through MessageItem.
        /// </summary>
        public InboxMessageInfoEventArgs(InboxMessage message) => MessageItem = message;

        public InboxMessage MessageItem { get; }
    }
}
