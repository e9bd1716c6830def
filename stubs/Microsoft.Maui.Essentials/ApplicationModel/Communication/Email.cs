// Stands in for Microsoft.Maui.ApplicationModel.Communication.Email and PhoneDialer (Microsoft.Maui.Essentials):
// there is no mail app or dialer here; they log what they would open and return.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Maui.ApplicationModel.Communication
{
    public class EmailMessage
    {
        public EmailMessage() { }

        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
    }

    public interface IEmail
    {
        bool IsComposeSupported { get; }
        Task ComposeAsync(EmailMessage message);
    }

    public static class Email
    {
        private class DeviceEmail : IEmail
        {
            /// <summary>
            /// Always true here; in Essentials it depends on whether the device has a mail app.
            /// </summary>
            public bool IsComposeSupported => true;

            public Task ComposeAsync(EmailMessage message)
            {
                message ??= new EmailMessage();
                DeviceLog.Write("Email", $"compose to {string.Join(";", message.To ?? new List<string>())} subject \"{message.Subject}\"");
                return Task.CompletedTask;
            }
        }

        public static IEmail Default { get; set; } = new DeviceEmail();

        public static Task ComposeAsync(EmailMessage message) => Default.ComposeAsync(message);
    }

    public interface IPhoneDialer
    {
        bool IsSupported { get; }
        void Open(string number);
    }

    public static class PhoneDialer
    {
        private class DeviceDialer : IPhoneDialer
        {
            /// <summary>
            /// This is also fixed at true, while the real dialer reports whether the device can
            /// place calls.
            /// </summary>
            public bool IsSupported => true;

            public void Open(string number)
            {
                if (string.IsNullOrWhiteSpace(number)) throw new ArgumentNullException(nameof(number));
                DeviceLog.Write("PhoneDialer", "dial " + number);
            }
        }

        public static IPhoneDialer Default { get; set; } = new DeviceDialer();
    }
}
