/*
 * Argument exception that hands its base constructor the constant first and the caller's message
 * second.
 */
using System;

namespace MeltaVo.Droid.Source.Controls.Dialogs
{
    public class InvalidIntervalException : ArgumentException
    {
        private const string MINUTE_INTERVAL = "MinuteInterval";

        public InvalidIntervalException(string message) : base(MINUTE_INTERVAL, message)
        {
        }
    }
}
