/*
 * Inbox schedule message whose StartDate is parsed from the inherited StartDate parameter text
 * using a seconds-precision pattern.
 */
using System;
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Inbox.Common;

namespace MeltaVo.Core.Model.Messages.Inbox
{
    public class InboxMessageSchedule : InboxMessage
    {
        private const string creationDateFormat = "yyyy-MM-dd HH:mm:ss";
        
        public DateTime StartDate
        {
            get
            {
                if (Parameters.TryGetValue(InboxMessageParameterKeys.ParameterStartDate, out string value))
                {
                    return value.Convert(creationDateFormat);
                }
                // A missing parameter yields DateTime.MinValue instead of an exception.
                return DateTime.MinValue;
            }
        }
    }
}
