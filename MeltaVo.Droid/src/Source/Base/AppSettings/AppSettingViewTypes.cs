/*
 * Internal enumeration of the five view kinds used for app-setting entries.
 */
namespace MeltaVo.Droid.Source.Base.AppSettings
{
    enum AppSettingViewTypes
    {
        Category,
        Simple,
        Checkbox,
        Footer,
        CheckMark
    };
}
