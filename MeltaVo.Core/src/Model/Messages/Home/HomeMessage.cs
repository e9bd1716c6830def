/*
 * View model for a home message with its text, icon, commands and a parameter dictionary. Its
 * creation time is set through one of two overloads and shown as a short culture-aware label.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MvvmCross.Commands;
using MileFen.Core.Extensions;

namespace MeltaVo.Core.Model.Messages.Home
{
    public class HomeMessage
    {
        private const string DateFormatShortToday = "HH:mm";
        private const string DateFormatShortPast = "d MMM";

        /// <summary>
        /// The culture is created once in the constructor, so a later language change does not
        /// reformat the labels of existing instances.
        /// </summary>
        private CultureInfo cultureInfo;

        /// <summary>
        /// Get-only and created empty for each instance, so callers add entries instead of
        /// replacing the dictionary; keys such as those in HomeMessageParameterKeys go here.
        /// </summary>
        public  Dictionary<string, string> Parameters { get; } = new Dictionary<string, string>();

        public HomeMessage()
        {
            cultureInfo = DateTimeExtensions.CreateCultureInfo();
        }

        public string MessageId { get; set; }

        public string Title { get; set; }
        
        public string Body { get; set; }
        
        public string HideText { get; set; }
        public string ActionText { get; set; }

        public string IconName { get; set; }

        /// <summary>
        /// Messages from today show the time, and older ones show the day and abbreviated month; a
        /// message created today at 09:05 reads 09:05. Before any SetCreationDate call,
        /// CreationDate is DateTime.MinValue, which gets the older-day format.
        /// </summary>
        public string DateText => DateTimeExtensions.Convert(CreationDate, System.DateTime.Today == CreationDate.Date ? DateFormatShortToday : DateFormatShortPast, cultureInfo);

        public HomeMessageType MessageType { get; set; }

        public IMvxAsyncCommand ActionCommand { get; set; }

        public string CallToActionDestination { get; set; }
        
        public IMvxAsyncCommand<string> HideCommand { get; set; }
        
        public DateTime CreationDate { get; private set; }
        
        public void SetCreationDate(long creationDate)
        {
            CreationDate = DateTimeExtensions.FromUnixTime(creationDate);
        }

        public void SetCreationDate(DateTime dateTime)
        {
            CreationDate = dateTime;
        }
    }

    public static class HomeMessageParameterKeys
    {
        public static string ParameterStartDate = "StartDate";
        public static string ParameterEndDate = "EndDate";
        public static string ParameterStartTime = "StartTime";
        public static string ParameterEndTime = "EndTime";
        public static string ParameterLocation = "Location";
        public static string ParameterRequestNumber = "RequestNumber";
    }
}
