/*
 * Lists setting item kinds. Unlike the Model.AppSettings enum of the same name, it adds Category.
 */
namespace MeltaVo.Core.Code.Settings.Common.Models;
public enum AppSettingItemType
{
    Switch,
    CheckBox,
    CheckMark,
    Category
}
