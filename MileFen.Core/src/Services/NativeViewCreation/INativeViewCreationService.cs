using MileFen.Core.Definitions.Molecules.ActionMenus;
using MileFen.Core.Definitions.Molecules.Dialogs;
using MileFen.Core.Definitions.Molecules.Toasts;

namespace MileFen.Core.Services.NativeViewCreation
{
    /// <summary>
    /// Creates the platform views that the dialog, toast and action menu services show.
    /// </summary>
    public interface INativeViewCreationService
    {
        IDialog CreateSingleButtonDialog();
        IDoubleButtonDialog CreateDoubleButtonDialog();
        IDialog CreateTripleButtonDialog();
        IToast CreateToast();
        IToast CreateToastWithAction();
        IActionMenu CreateActionMenu();
    }
}
