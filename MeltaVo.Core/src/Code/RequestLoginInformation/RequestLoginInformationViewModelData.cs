/*
 * Carries a request type plus the display title, text, mail target, subject and body for a
 * login-information screen.
 */
using System;

namespace MeltaVo.Core.Code.RequestLoginInformation
{
    public class RequestLoginInformationViewModelData
    {
        public RequestLoginInformationType Type { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string MailTo { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }
}
