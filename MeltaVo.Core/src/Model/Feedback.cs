/*
 * Plain data holder for one feedback report: its type, message and attachment, plus the user,
 * operating system, app version, device type and a date.
 */
using System;

namespace MeltaVo.Core.Model
{
    public class Feedback
    {
        public FeedbackType FeedbackType { get; set; }
        public string Message { get; set; }
        public string Attachment { get; set; }
        
        public string Username { get; set; }
        public string OS { get; set; }
        public string OSVersion { get; set; }
        public string AppVersion { get; set; }
        public string DeviceType { get; set; }
        public DateTime Date { get; set; }
    }
}
