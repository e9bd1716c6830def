/*
 * Wraps the platform phone dialer and email composer, sending a tap analytics event before each
 * and returning false instead of throwing.
 */
using Microsoft.Maui.ApplicationModel.Communication;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common.Utils
{
  public static class PhoneUtils
  {
    #region Public Methods

    /// <summary>
    /// Returns false for a blank number, an unsupported dialer or any exception, which is logged
    /// under the caller's member name; spaces are removed first, so "020 555" is dialed as
    /// "020555".
    /// </summary>
    public static bool MakePhoneCall(string number, bool dontSendAnalyticsEvent = false, [CallerMemberName] string caller = null)
    {
      if (string.IsNullOrWhiteSpace(number))
        return false;

      try
      {
        if (!PhoneDialer.Default.IsSupported)
          return false;

        // Setting dontSendAnalyticsEvent to true skips only the event, not the call.
        if (!dontSendAnalyticsEvent)
        {
          DependencyUtils.Resolve<IAnalyticsService>()?
            .SendEvent(AnalyticsEvents.event_tap_to_call);
        }

        PhoneDialer.Default.Open(number.Replace(" ", ""));
        return true;
      }
      catch (Exception e)
      {
        LogTrace.TaggedTrace(caller, $"try to make an call", e);
        return false;
      }
    }

    public static async Task<bool> ComposeEmailAsync(EmailMessage message, [CallerMemberName] string caller = null)
    {
      // Unlike MakePhoneCall, this method sends its analytics event with no way to opt out.
      if (message == null || !Email.Default.IsComposeSupported)
        return false;

      try
      {
        DependencyUtils.Resolve<IAnalyticsService>()?
         .SendEvent(AnalyticsEvents.event_tap_to_mail);
        await Email.Default.ComposeAsync(message);
        return true;
      }
      catch (Exception ex)
      {
        LogTrace.TaggedTrace(caller, $"Sending an email", ex);
        return false;
      }
    }

    #endregion
  }
}
