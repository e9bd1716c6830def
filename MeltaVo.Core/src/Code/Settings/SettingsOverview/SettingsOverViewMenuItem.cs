/*
 * Describes one row of the settings overview list. The row's kind, set through MenuItemType,
 * decides its localized title and its left icon name, while the chevron icon and both colors are
 * the same for every row. The text service is resolved once per instance in the constructor, so it
 * must be registered before any item is created.
 */
using System.Drawing;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Settings.SettingsOverview
{
    public class SettingsOverViewMenuItem
    {
      private readonly ITextService _textService;

      public SettingsOverViewMenuItem()
      {
        _textService = DependencyUtils.Resolve<ITextService>();
      }

        public SettingsOverViewMenuItemType MenuItemType { get; set; }

        /// <summary>
        /// This is recomputed on every read, so changing MenuItemType after construction also
        /// changes the title, which is formatted as an action label.
        /// </summary>
        public string Title => MessageUtils.GetMenuTitle(MenuItemType, _textService, TextType.Action);

        public string LeftImageResource
        {
            get
            {
                // A type with no case here gets an empty resource name instead of an exception.
                switch (MenuItemType)
                {
                    case SettingsOverViewMenuItemType.Account: return "basic_account";
                    case SettingsOverViewMenuItemType.Go: return "logo_go";
                    case SettingsOverViewMenuItemType.Notifications: return "basic_notification";
                    case SettingsOverViewMenuItemType.PrivacyAndSecurity: return "basic_eye";
                    case SettingsOverViewMenuItemType.Language: return "basic_language";
                    case SettingsOverViewMenuItemType.ScheduleSettings: return "basic_calendar";
                    case SettingsOverViewMenuItemType.TermsAndConditions: return "basic_info";
                    default: return string.Empty;
                }
            }
        }

        public string RightImageResource => "arrows_chevron_right";

        /// <summary>
        /// A new override value is built from two title-text choices and one brand shade on every
        /// read, then returned as a Color.
        /// </summary>
        public Color LeftImageTintColor => new OpcoOverrideColor(
            ColorSets.TitleText,
            ColorSets.TitleText,
            PrinoraColors.BrandPrimary4Shade20
        );

        public Color TextTintColor => ColorSets.TitleText;
    }
}
