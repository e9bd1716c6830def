/*
 * Shows language selection as a full-window modal with custom enter and exit animations. The
 * layout's radio group is moved into the image-action modal's content area in place of its default
 * content. The tagline and negative button are hidden, and the image, title, positive button text
 * and continue command are bound to the view model.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Atoms.ImageViews;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.ImageActionModalContents;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.RadioGroups;
using MeltaVo.Core.Code.LanguageSelection;
using MeltaVo.Droid.Code.Common;
using ViewGroup = Android.Views.ViewGroup;

namespace MeltaVo.Droid.Code.LanguageSelection;

[Activity(Theme = "@style/Theme.Transparant.Modal")]
public class LanguageSelectionModalActivity : BaseActivity<LanguageSelectionModalViewModel>
{
    private ImageActionModalContent _imageActionModalContent = null!;
    private BlockingLoader? _blockingLoader;

    protected override void OnCreate(Bundle bundle)
    {
        base.OnCreate(bundle);

        // This is called after base.OnCreate, so the reveal animation applies to this activity
        // while the previous activity stays still.
        OverridePendingTransition(Resource.Animation.reveal_from_hidden_image_action_modal_activity,
            Resource.Animation.do_not_move);

        SetContentView(Resource.Layout.Activity_Modal_LanguageSelection);

        _imageActionModalContent = FindViewById<ImageActionModalContent>(Resource.Id.ImageActionModalContent)!;
        var radioGroup = FindViewById<RadioGroup>(Resource.Id.RadioGroup)!;
        _imageActionModalContent.TextFieldTagline.IsHidden = true;
        _imageActionModalContent.ButtonNegative.IsHidden = true;

        _blockingLoader = new BlockingLoader(this);

        (radioGroup.Parent as ViewGroup)?.RemoveView(radioGroup);
        _imageActionModalContent.ContentContainer.RemoveAllViews();
        _imageActionModalContent.ContentContainer.AddView(radioGroup);

        var set = this.CreateBindingSet<LanguageSelectionModalActivity, LanguageSelectionModalViewModel>();

        set.Bind(_imageActionModalContent.ImageView).For(x => x.ImageBackgroundColor).To(vm => vm.ImageBackgroundColor);
        set.Bind(_imageActionModalContent.ImageView).For(x => x.ImageResource).To(vm => vm.ImageResourceBackground);
        set.Bind(_imageActionModalContent.ImageView).For(x => x.HasMask).To(vm => vm.HasCurve);
        set.Bind(_imageActionModalContent.ButtonPositive).For(x => x.Text).To(vm => vm.ButtonText);
        set.Bind(_imageActionModalContent.ButtonPositive).For(x => x.ClickCommand).To(vm => vm.ContinueCommand);
        set.Bind(_imageActionModalContent.TextFieldTitle).For(x => x.Text).To(vm => vm.TitleText);

        set.Apply();

        // The window is stretched to match its parent in both width and height.
        Window!.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        ActionMessageBroadcastListenerRegistered = true;
    }

    /// <summary>
    /// Reports every back press as handled.
    /// </summary>
    public override bool IsBackPressHandled()
    {
        return true;
    }

    protected override void OnResume()
    {
        // The flag is set before base.OnResume, so it is already true when the base resume logic
        // runs.
        ActionMessageBroadcastListenerRegistered = true;
        base.OnResume();
    }

    public override void Finish()
    {
        base.Finish();
        // Runs after base.Finish, so closing uses the hide animation and leaves the underlying
        // activity still.
        OverridePendingTransition(Resource.Animation.do_not_move, Resource.Animation.hide_image_action_modal_activity);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if(_blockingLoader != null)
            {
                _blockingLoader.Dispose();
                // The field is cleared so that a repeated Dispose does not dispose the loader
                // again.
                _blockingLoader = null;
            }
        }
        base.Dispose(disposing);
    }
}
