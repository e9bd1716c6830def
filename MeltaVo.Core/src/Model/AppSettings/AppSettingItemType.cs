/*
 * Enumerates three setting item kinds, with no Category member.
 */
namespace MeltaVo.Core.Model.AppSettings;
public enum AppSettingItemType
{
    Switch,
    CheckBox,
    CheckMark
}
