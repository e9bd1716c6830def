/*
 * Sets up a portrait screen for the settings terms and conditions. OnCreate inflates the layout,
 * finds the header and list view, and gives the list an adapter built from the activity's binding
 * context. It then binds the header to the view model, which needs the header to be found first.
 */
using Android.App;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Settings.SettingsTermsAndConditions;
using MeltaVo.Droid.Code.Common;
using Android.Content.PM;
using ListView = MileFen.Droid.Source.Molecules.ListViews.ListView;

namespace MeltaVo.Droid.Code.Settings.SettingsTermsAndConditions;

[Activity(Label = "SettingsTermsAndConditionsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
public class SettingsTermsAndConditionsActivity : BaseActivity<SettingsTermsAndConditionsViewModel>
{
    private Header _header;
    protected override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        // The layout must be set before the FindViewById lookups, or they find no views.
        SetContentView(Resource.Layout.activity_settings_terms_and_conditions);
        _header = FindViewById<Header>(Resource.Id.header)!;
        ListView listView = FindViewById<ListView>(Resource.Id.list_view)!;
        // The adapter gets a null binding context if BindingContext does not implement
        // IMvxAndroidBindingContext.
        listView.Adapter = new SettingsTermsAndConditionsAdapter(BindingContext as IMvxAndroidBindingContext);

        // Runs after _header is assigned, because SetBindings dereferences it.
        SetBindings();
    }

    private void SetBindings()
    {
        var set = this.CreateBindingSet<SettingsTermsAndConditionsActivity, SettingsTermsAndConditionsViewModel>();

        // The header's left navigation button runs the view model's BackCommand.
        set.Bind(_header.NavigationLeftImageButton).For(p => p.ClickCommand).To(vm => vm.BackCommand);
        // The header's back icon comes from the view model's ImageResourceBack.
        set.Bind(_header).For(p => p.LeftImageButtonResource).To(vm => vm.ImageResourceBack);

        // None of the bindings above take effect until Apply is called.
        set.Apply();
    }
}
