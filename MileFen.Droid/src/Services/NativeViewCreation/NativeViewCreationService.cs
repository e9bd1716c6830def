using Android.Content;
using MileFen.Core.Definitions.Molecules.ActionMenus;
using MileFen.Core.Definitions.Molecules.Dialogs;
using MileFen.Core.Definitions.Molecules.Toasts;
using MileFen.Core.Services.NativeViewCreation;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.ActionMenus;
using MileFen.Droid.Source.Molecules.Dialogs;
using MileFen.Droid.Source.Molecules.Toasts;

namespace MileFen.Droid.Source.Services.NativeViewCreation
{
    /// <summary>
    /// Creates the Android dialog, toast and action menu views for the core's dialog, toast and
    /// action menu services, on the current activity. Without an activity nothing is created.
    /// </summary>
    public class NativeViewCreationService : INativeViewCreationService
    {
        private static Context CurrentContext => OverlayExtensions.CurrentActivity;

        public IDialog CreateSingleButtonDialog() => CurrentContext == null ? null : new SingleButtonDialog(CurrentContext);

        public IDoubleButtonDialog CreateDoubleButtonDialog() => CurrentContext == null ? null : new DoubleButtonDialog(CurrentContext);

        public IDialog CreateTripleButtonDialog() => CurrentContext == null ? null : new TripleButtonDialog(CurrentContext);

        public IToast CreateToast() => CurrentContext == null ? null : new Toast(CurrentContext);

        public IToast CreateToastWithAction() => CurrentContext == null ? null : new Toast(CurrentContext, true);

        public IActionMenu CreateActionMenu() => CurrentContext == null ? null : new ActionMenu(CurrentContext);
    }
}
