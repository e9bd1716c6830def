/*
 * Three pages of the SettingsGo modal, each shown in the host activity's view pager and each
 * binding the shared base layout to its own view model. The bindings match except for the two
 * buttons' commands. The activated page runs NextCommand and closes on the second button. The
 * deactivated page closes on the first button and runs ActivateGoClickedCommand on the second. The
 * deactivate page runs NextCommand and OpenNotificationSettingsClickedCommand. The close button,
 * image, texts and blocking loader are wired alike on all three.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Buttons.ImageButtons;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoActivate;
using MeltaVo.Droid.Code.Common.Modals;
using MeltaVo.Droid.Code.Settings.SettingsGo.Adapters;
using MeltaVo.Droid.Code.Settings.SettingsGo.Common;
using MeltaVo.Droid.Code.Settings.SettingsGo.ViewHolders;

namespace MeltaVo.Droid.Code.Settings.SettingsGo.SettingsGoActivate;

/// <summary>
/// Places this page in the pager vp_multimodal_container of the activity whose view model is
/// SettingsGoMainModalViewModel; that activity assigns the same id to its ViewPager.
/// </summary>
[MvxViewPagerFragmentPresentation(
    ViewPagerResourceId = Resource.Id.vp_multimodal_container,
    ActivityHostViewModelType = typeof(SettingsGoMainModalViewModel))]
public class SettingsGoActivatedModalFragment : SettingsGoBaseSubModalFragment<SettingsGoActivatedModalViewModel>
{
    /// <summary>
    /// Called by the base class after all view fields are looked up, so every Bind target here is
    /// already set.
    /// </summary>
    protected override void SetBinding()
    {
        var set = this.CreateBindingSet<SettingsGoActivatedModalFragment, SettingsGoActivatedModalViewModel>();

        set.Bind(ImageButtonClose)
            .For(p => p.ImageResource)
            .To(vm => vm.ImageResourceClose);

        // The close button's click is bound separately from its icon, and on every page it runs
        // CloseParentCommand.
        set.Bind(ImageButtonClose)
            .For(p => p.ClickCommand)
            .To(vm => vm.CloseParentCommand);

        set.Bind(ImageView)
            .For(p => p.ImageResource)
            .To(vm => vm.ImageResource);

        set.Bind(TextFieldTitle)
            .For(p => p.Text)
            .To(vm => vm.ContentTitleText);

        set.Bind(TextFieldBody)
            .For(p => p.Text)
            .To(vm => vm.ContentBodyText);

        set.Bind(ButtonNext)
            .For(p => p.Text)
            .To(vm => vm.ButtonOneText);

        set.Bind(ButtonNext)
            .For(p => p.ClickCommand)
            .To(vm => vm.NextCommand);

        set.Bind(ButtonSecond)
            .For(p => p.Text)
            .To(vm => vm.ButtonTwoText);

        set.Bind(ButtonSecond)
            .For(p => p.ClickCommand)
            .To(vm => vm.CloseParentCommand);

        // The loader's Active flag follows ShowBlockingLoader, so the view model decides when the
        // page is blocked.
        set.Bind(BlockingLoader)
            .For(p => p.Active)
            .To(vm => vm.ShowBlockingLoader);

        // Bindings declared on the set take effect only when Apply is called; without it no view
        // updates or responds to clicks.
        set.Apply();
    }
}

[MvxViewPagerFragmentPresentation(
    ViewPagerResourceId = Resource.Id.vp_multimodal_container,
    ActivityHostViewModelType = typeof(SettingsGoMainModalViewModel))]
public class SettingsGoDeactivatedModalFragment : SettingsGoBaseSubModalFragment<SettingsGoDeactivatedModalViewModel>
{
    protected override void SetBinding()
    {
        var set = this.CreateBindingSet<SettingsGoDeactivatedModalFragment, SettingsGoDeactivatedModalViewModel>();

        set.Bind(ImageButtonClose)
            .For(p => p.ImageResource)
            .To(vm => vm.ImageResourceClose);

        set.Bind(ImageButtonClose)
            .For(p => p.ClickCommand)
            .To(vm => vm.CloseParentCommand);

        set.Bind(ImageView)
            .For(p => p.ImageResource)
            .To(vm => vm.ImageResource);

        set.Bind(TextFieldTitle)
            .For(p => p.Text)
            .To(vm => vm.ContentTitleText);

        set.Bind(TextFieldBody)
            .For(p => p.Text)
            .To(vm => vm.ContentBodyText);

        set.Bind(ButtonNext)
            .For(p => p.Text)
            .To(vm => vm.ButtonOneText);

        // Here the primary button runs CloseParentCommand, where the other two pages use it for
        // NextCommand.
        set.Bind(ButtonNext)
            .For(p => p.ClickCommand)
            .To(vm => vm.CloseParentCommand);

        set.Bind(ButtonSecond)
            .For(p => p.Text)
            .To(vm => vm.ButtonTwoText);

        // The secondary button starts activation instead of closing the modal.
        set.Bind(ButtonSecond)
            .For(p => p.ClickCommand)
            .To(vm => vm.ActivateGoClickedCommand);

        set.Bind(BlockingLoader)
            .For(p => p.Active)
            .To(vm => vm.ShowBlockingLoader);

        set.Apply();
    }
}

[MvxViewPagerFragmentPresentation(
    ViewPagerResourceId = Resource.Id.vp_multimodal_container,
    ActivityHostViewModelType = typeof(SettingsGoMainModalViewModel))]
public class SettingsGoDeactivateModalFragment : SettingsGoBaseSubModalFragment<SettingsGoDeactivateModalViewModel>
{
    /// <summary>
    /// Same bindings as the activated page except for the secondary button's command.
    /// </summary>
    protected override void SetBinding()
    {
        var set = this.CreateBindingSet<SettingsGoDeactivateModalFragment, SettingsGoDeactivateModalViewModel>();

        set.Bind(ImageButtonClose)
            .For(p => p.ImageResource)
            .To(vm => vm.ImageResourceClose);

        set.Bind(ImageButtonClose)
            .For(p => p.ClickCommand)
            .To(vm => vm.CloseParentCommand);

        set.Bind(ImageView)
            .For(p => p.ImageResource)
            .To(vm => vm.ImageResource);

        set.Bind(TextFieldTitle)
            .For(p => p.Text)
            .To(vm => vm.ContentTitleText);

        set.Bind(TextFieldBody)
            .For(p => p.Text)
            .To(vm => vm.ContentBodyText);

        set.Bind(ButtonNext)
            .For(p => p.Text)
            .To(vm => vm.ButtonOneText);

        set.Bind(ButtonNext)
            .For(p => p.ClickCommand)
            .To(vm => vm.NextCommand);

        set.Bind(ButtonSecond)
            .For(p => p.Text)
            .To(vm => vm.ButtonTwoText);

        // The secondary button opens notification settings through the view model instead of
        // closing.
        set.Bind(ButtonSecond)
            .For(p => p.ClickCommand)
            .To(vm => vm.OpenNotificationSettingsClickedCommand);

        set.Bind(BlockingLoader)
            .For(p => p.Active)
            .To(vm => vm.ShowBlockingLoader);

        set.Apply();
    }
}
