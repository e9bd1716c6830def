/*
 * Shared base for the pages of a multi-page modal. It inflates one common layout and looks up the
 * close button, image, title, body and two buttons, then creates a blocking loader. It then hands
 * these views to the subclass, which binds them to its own view model in SetBinding. Because
 * subclasses differ only in what they bind, every lookup must finish before SetBinding runs.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Buttons.ImageButtons;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Settings.SettingsGo.Common;
using MeltaVo.Droid.Code.Common.Modals;

namespace MeltaVo.Droid.Code.Settings.SettingsGo.Common;

public abstract class SettingsGoBaseSubModalFragment<TViewModel> : BaseMultiPageModalFragment<TViewModel>
    where TViewModel : SettingsGoBaseSubModalViewModel
{
    /// <summary>
    /// These fields are assigned only in OnCreateView and stay null before it runs, so subclasses
    /// should use them from SetBinding onward.
    /// </summary>
    protected IBlockingLoader BlockingLoader;
    protected ImageButton ImageButtonClose;
    protected ImageView ImageView;
    protected BodyMTextField TextFieldBody;
    protected TitleSTextField TextFieldTitle;
    protected PrimarySmallDefaultButton ButtonNext;
    protected SecondarySmallDefaultButton ButtonSecond;

    public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);

        // The binding context must exist before BindingInflate, which inflates the layout through
        // it.
        this.EnsureBindingContextIsSet();
        var view = this.BindingInflate(Resource.Layout.fragment_settingsGoModal,
            null);

        ImageButtonClose = view.FindViewById<ImageButton>(Resource.Id.fragment_settingsGoBaseSubModal_imageButton_closeModal)!;
        ImageView = view.FindViewById<ImageView>(Resource.Id.fragment_settingsGoBaseSubModal_imageView)!;
        TextFieldTitle = view.FindViewById<TitleSTextField>(Resource.Id.fragment_settingsGoBaseSubModal_titleSTextField)!;
        TextFieldBody = view.FindViewById<BodyMTextField>(Resource.Id.fragment_settingsGoBaseSubModal_bodyMTextField_content)!;
        ButtonNext = view.FindViewById<PrimarySmallDefaultButton>(Resource.Id.fragment_settingsGoBaseSubModal_primarySmallDefaultButton)!;
        ButtonSecond = view.FindViewById<SecondarySmallDefaultButton>(Resource.Id.fragment_settingsGoBaseSubModal_secondarySmallDefaultButton)!;
        
        // Context is dereferenced with !, so the fragment must already be attached when this runs.
        BlockingLoader = new BlockingLoader(Context!);
        
        SetStyling();
        // Runs last so that every field the subclass binds has already been looked up.
        SetBinding();

        return view;
    }

    private void SetStyling()
    {
    }

    protected abstract void SetBinding();
}
