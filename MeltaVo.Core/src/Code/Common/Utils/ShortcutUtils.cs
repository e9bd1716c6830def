/*
 * Rebuilds the app actions from an inbox entry and the shortcuts returned by the home message
 * service, and logs and swallows any failure.
 */
using Microsoft.Maui.ApplicationModel;
using MeltaVo.Core.Code.Common.Services.AppSettings;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services.Messages;
using MeltaVo.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common.Utils
{
  public static class ShortcutUtils
  {
    #region PublicMethods
    public static async Task SetShortcutsAsync()
    {
      try
      {
        var textService = DependencyUtils.Resolve<ITextService>();
        var appSettingService = DependencyUtils.Resolve<IAppSettingService>();
        var homeMessageService = DependencyUtils.Resolve<IHomeMessageService>();
        var deviceInfoService = DependencyUtils.Resolve<IDeviceInfoService>();

        var links = new List<AppAction>();
        // The inbox action is offered only to users not logged in anonymously, and it always comes
        // first.
        if (!appSettingService.IsLoggedInAnonymous)
        {
          links.Add(new AppAction("inbox",
          textService.Format(Messages.Messages._3dshortcuts_menu_inbox_message).FirstCharToUpper(), null,
          "contact_message"));
        }

        var shortcuts = await homeMessageService.GetShortcutsAsync();
        // A null result or a null list adds no shortcuts.
        if (shortcuts?.ShortcutNavigations != null)
        {
          links.AddRange(shortcuts.ShortcutNavigations.Select(s =>
            new AppAction(s.Identifier, s.NavigationText.FirstCharToUpper(), null, s.IconName)));
        }

        // On Android the list is cut to its first four, so the inbox plus five shortcuts keeps the
        // inbox and three shortcuts.
        if (links.Count > 4 && deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
          links = links.Take(4).ToList();

        // An empty list leaves the current actions untouched and only logs; SetAsync is called on
        // the main thread.
        if (links.Count > 0)
        {
          await MainThread.InvokeOnMainThreadAsync(async () => { await AppActions.SetAsync(links); });
        }
        else
        {
          LogTrace.TaggedTrace(nameof(ShortcutUtils), "No shortcuts found");
        }
      }
      catch (Exception e)
      {
        LogTrace.TaggedTrace(nameof(ShortcutUtils), $"An exception occured during SetShortcutItems. ", e);
      }
    }
    #endregion
  }
}
